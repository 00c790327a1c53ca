using System;

namespace SelriVex.Tools
{
    /// <summary>
    /// Base of the library's own exceptions (storage, sync, commands, rules).
    /// </summary>
    public class PrinozaException : DaguException
    {
        public PrinozaException()
        {
        }

        public PrinozaException(string message) : base(message)
        {
        }

        public PrinozaException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
