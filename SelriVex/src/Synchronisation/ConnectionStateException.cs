/*
 * Exception for a failed connection to the remote host, with a fixed message and an optional inner
 * exception.
 */
using System;
using SelriVex.Tools;

namespace SelriVex.Synchronisation
{
    public class ConnectionStateException : SyncException
    {

        public ConnectionStateException(Exception innerException = null)
            : base("Cannot connect to remote host.", innerException)
        {

        }
    }
}
