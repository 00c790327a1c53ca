/*
 * Stores an integer key and a string value in an EcmClientMaskColColorDao as SOAP-tagged
 * properties, and ties the pair to a mask through the SOAPParent-tagged EcmClientMaskId; all three
 * read and write the DAO directly.
 */
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskColColor : EcmControl<EcmClientMaskColColorDao, EcmClientMaskColColor>
    {
        public EcmClientMaskColColor(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskColColorDaoInstance())
        {
        }

        public EcmClientMaskColColor(Context.EcmContext context, EcmClientMaskColColorDao dao) : base(context, dao)
        {
        }

        [SOAP] public int key { get => DAO.key; set => DAO.key = value; }
        [SOAP] public string value { get => DAO.value; set => DAO.value = value; }

        [SOAPParent] public long EcmClientMaskId { get => DAO.EcmClientMaskId; set => DAO.EcmClientMaskId = value; }
    }
}
