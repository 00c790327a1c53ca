/*
 * Holds a customer's remote id, reference id, name and full name as plain auto-properties marked
 * for SOAP, with no DAO behind them.
 */
using SelriVex.Context;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmCustomerInfo : SOAPObject
    {
        public EcmCustomerInfo(EcmContext context) : base(context)
        {
        }

        [SOAP] public long remoteId { get; set; }
        [SOAP] public string refId { get; set; }
        [SOAP] public string name { get; set; }
        [SOAP] public string fullName { get; set; }
    }
}
