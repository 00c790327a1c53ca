/*
 * Crucial sync exception built from a service response, using its fault string as the message, so
 * it stops the running step.
 */
using SelriVex.WebService;

namespace SelriVex.Synchronisation
{
    public class UserTemporaryLockedException : CrutialSyncException
    {
        public UserTemporaryLockedException(EcmServiceResponse response) : base(response.faultstring, response)
        {
        }
    }
}
