/*
 * Subclass of SyncException that passes its message, optional inner exception and optional service
 * response unchanged to the base constructor.
 */
using SelriVex.WebService;
using System;

namespace SelriVex.Synchronisation
{
    public class CrutialSyncException : SyncException
    {
        public CrutialSyncException(string message, EcmServiceResponse response = null) : base(message, response)
        {
        }

        public CrutialSyncException(string message, Exception innerException, EcmServiceResponse response = null) : base(message, innerException, response)
        {
        }
    }
}
