/*
 * Wraps one stored value record of an embedded client mask, with every property forwarding to the
 * DAO: target field id, target value, the calculateValue flag, and the owning mask's id marked
 * [SOAPParent]. Id is the DAO's local id, kept apart from remoteId.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmEmbeddedClientMaskValue : EcmControl<EcmEmbeddedClientMaskValueDao, EcmEmbeddedClientMaskValue>
    {
        public EcmEmbeddedClientMaskValue(EcmContext context, EcmEmbeddedClientMaskValueDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// Builds on a new DAO from the context's DaoProvider; the other constructor wraps an
        /// existing one.
        /// </summary>
        public EcmEmbeddedClientMaskValue(EcmContext context) : base(context, context.DaoProvider.EcmEmbeddedClientMaskValueDaoInstance())
        {
        }

        public override long Id { get => DAO.id; set => DAO.id = value; }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }

        [SOAP]
        public long targetFieldId { get => DAO.targetFieldId; set => DAO.targetFieldId = value; }

        [SOAP]
        public string targetValue { get => DAO.targetValue; set => DAO.targetValue = value; }

        [SOAP]
        public bool calculateValue { get => DAO.calculateValue; set => DAO.calculateValue = value; }

        [SOAPParent]
        public long EcmEmbeddedClientMaskId { get => DAO.EcmEmbeddedClientMaskId; set => DAO.EcmEmbeddedClientMaskId = value; }
    }
}
