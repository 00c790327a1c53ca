/*
 * Wraps one stored constraint record of an embedded client mask and exposes its columns as
 * properties that read and write straight through to the DAO, so the DAO holds all persisted
 * state. The [SOAP] properties carry the constraint's data, and [SOAPParent] carries the id of the
 * owning embedded client mask. The referenced field definition is resolved lazily from
 * embeddedMaskFieldId and kept in a private field.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmEmbeddedClientMaskConstraint : EcmControl<EcmEmbeddedClientMaskConstraintDao, EcmEmbeddedClientMaskConstraint>
    {
        /// <summary>
        /// Cache for EmbeddedMaskField; it stays null until the first read.
        /// </summary>
        private EcmFieldDefinition embeddedMaskField;
        public EcmEmbeddedClientMaskConstraint(EcmContext context, EcmEmbeddedClientMaskConstraintDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// Starts from a fresh DAO taken from the context's DaoProvider instead of wrapping an
        /// existing one.
        /// </summary>
        public EcmEmbeddedClientMaskConstraint(EcmContext context) : base(context, context.DaoProvider.EcmEmbeddedClientMaskConstraintDaoInstance())
        {
        }

        public override long Id { get => DAO.id; set => DAO.id = value; }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        [SOAP]
        public long embeddedMaskFieldId { get => DAO.embeddedMaskFieldId; set => DAO.embeddedMaskFieldId = value; }
        [SOAP]
        public string compareType { get => DAO.compareType; set => DAO.compareType = value; }
        [SOAP]
        public long parentMaskFieldId { get => DAO.parentMaskFieldId; set => DAO.parentMaskFieldId = value; }
        [SOAP]
        public string compareValue { get => DAO.compareValue; set => DAO.compareValue = value; }
        [SOAP]
        public int filterGroup { get => DAO.filterGroup; set => DAO.filterGroup = value; }
        [SOAP]
        public bool liveUpdate { get => DAO.liveUpdate; set => DAO.liveUpdate = value; }
        [SOAP]
        public bool filterEmpty { get => DAO.filterEmpty; set => DAO.filterEmpty = value; }
        [SOAPParent]
        public long EcmEmbeddedClientMaskId { get => DAO.EcmEmbeddedClientMaskId; set => DAO.EcmEmbeddedClientMaskId = value; }

        public EcmFieldDefinition EmbeddedMaskField
        {
            get
            {
                // A null query result is not remembered, so the lookup repeats on each read until
                // a field is found.
                if (embeddedMaskField == null)
                {
                    embeddedMaskField = EcmFieldDefinition.QueryByRemoteId(Context, embeddedMaskFieldId);
                }
                return embeddedMaskField;
            }
        }

    }
}
