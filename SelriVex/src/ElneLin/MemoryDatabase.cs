/*
 * Declares NoCache, a marker attribute that can be applied to classes only.
 */
using System;
namespace ElneLin
{
    public class MemoryDatabase
    {
        [AttributeUsage(AttributeTargets.Class)]
        public class NoCache : Attribute
        {
        }
    }
}
