/*
 * Declares a parameterless attribute that can only be placed on fields and carries no data.
 */
using System;

namespace SelriVex.Control
{
    [AttributeUsage(AttributeTargets.Field)]
    public class CACHE : Attribute
    {
        public CACHE()
        {

        }
    }
}
