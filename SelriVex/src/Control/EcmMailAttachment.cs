/*
 * One mail attachment marked for SOAP exchange: a name, its content type and its data carried as a
 * string.
 */
using SelriVex.Context;
using SelriVex.WebService;

namespace SelriVex.Control
{
    public class EcmMailAttachment : SOAPObject
    {
        public EcmMailAttachment(EcmContext context) : base(context)
        {
        }

        [WebServiceRequests.SOAP] public string name { get; set; }

        [WebServiceRequests.SOAP] public string contentType { get; set; }

        [WebServiceRequests.SOAP] public string data { get; set; }
    }
}
