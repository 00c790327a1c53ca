/*
 * Exception subclass with no members of its own; each constructor passes its arguments to
 * Exception.
 */
using System;

namespace SelriVex.Tools {
    public class DaguException : Exception {
        public DaguException() {
        }

        public DaguException(string message) : base(message) {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public DaguException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
