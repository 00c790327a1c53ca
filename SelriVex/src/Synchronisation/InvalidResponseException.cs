/*
 * Sync exception built from a service response, using the response's fault string as its message.
 */
using SelriVex.WebService;

namespace SelriVex.Synchronisation
{
    public class InvalidResponseException : SyncException
    {
        public InvalidResponseException(EcmServiceResponse response) : base(response.faultstring, response)
        {
        }
    }
}
