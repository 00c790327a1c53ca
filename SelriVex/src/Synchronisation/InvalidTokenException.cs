/*
 * Sync exception with a fixed message, whatever response it is given.
 */
using SelriVex.WebService;

namespace SelriVex.Synchronisation
{
    public class InvalidTokenException : SyncException
    {
        public InvalidTokenException(EcmServiceResponse response) : base("Invalid Token")
        {
        }
    }
}
