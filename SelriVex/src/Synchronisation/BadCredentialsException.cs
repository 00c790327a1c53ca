/*
 * Exception for sync failures caused by rejected credentials, built from a service response or a
 * plain message.
 */
using SelriVex.WebService;

namespace SelriVex.Synchronisation
{
    public class BadCredentialsException : CrutialSyncException
    {
        public BadCredentialsException(EcmServiceResponse response) : base("Invalid Credentials", response)
        {
        }

        public BadCredentialsException(string message) : base(message)
        {
        }
    }
}
