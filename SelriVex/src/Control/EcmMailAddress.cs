/*
 * A name and email pair marked for SOAP exchange, used for the sender and the recipients of mail
 * content.
 */
using SelriVex.Context;
using SelriVex.WebService;

namespace SelriVex.Control
{
    public class EcmMailAddress : SOAPObject
    {
        public EcmMailAddress(EcmContext context) : base(context)
        {
        }

        [WebServiceRequests.SOAP] public string name { get; set; }

        [WebServiceRequests.SOAP] public string email { get; set; }
    }
}
