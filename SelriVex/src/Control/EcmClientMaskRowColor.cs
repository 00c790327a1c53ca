/*
 * Maps an integer key to a string value for a client mask's row colours. It has no Id override and
 * no remoteId, so apart from the [SOAPParent] mask id these two values are its only data.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskRowColor : EcmControl<EcmClientMaskRowColorDao, EcmClientMaskRowColor>
    {
        public EcmClientMaskRowColor(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskRowColorDaoInstance()) { }
        public EcmClientMaskRowColor(EcmContext context, EcmClientMaskRowColorDao dao) : base(context, dao) { }

        [SOAP]
        public int key
        {
            get { return DAO.key; }
            set { DAO.key = value; }
        }

        [SOAP]
        public string value
        {
            get { return DAO.value; }
            set { DAO.value = value; }
        }

        [SOAPParent]
        public long EcmClientMaskId
        {
            get { return DAO.EcmClientMaskId; }
            set { DAO.EcmClientMaskId = value; }
        }
    }
}
