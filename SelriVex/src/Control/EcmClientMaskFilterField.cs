/*
 * Pairs a field id with a label and position under a mask (EcmMaskId), and resolves the matching
 * field definition through Field on demand.
 */
using SelriVex.Tools;
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskFilterField : EcmControl<EcmClientMaskFilterFieldDao, EcmClientMaskFilterField>
    {
        public EcmClientMaskFilterField(EcmContext context, EcmClientMaskFilterFieldDao dao) : base(context, dao) { }
        public EcmClientMaskFilterField(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFilterFieldDaoInstance()) { }

        private EcmFieldDefinition field;
        
        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        [SOAP]
        public long ecmFieldId
        {
            get { return DAO.ecmFieldId; }
            set { DAO.ecmFieldId = value; }
        }

        [SOAP]
        public string label { get => DAO.label; set { DAO.label = value; } }

        [SOAP]
        public int position
        {
            get { return DAO.position; }
            set { DAO.position = value; }
        }

        /// <summary>
        /// The parent key is EcmMaskId, not a client mask field id as in the field-level classes.
        /// </summary>
        [SOAPParent]
        public long EcmMaskId
        {
            get { return DAO.EcmMaskId; }
            set { DAO.EcmMaskId = value; }
        }

        /// <summary>
        /// Resolved by remote id and cached once found. A null result is not cached, so a missing
        /// definition is queried again on each read.
        /// </summary>
        public EcmFieldDefinition Field
        {
            get
            {
                if (field == null) field = EcmFieldDefinition.QueryByRemoteId(Context, ecmFieldId);
                return field;
            }
        }
    }
}
