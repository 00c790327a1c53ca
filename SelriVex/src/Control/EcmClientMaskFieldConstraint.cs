/*
 * Holds one constraint of a client mask field. The DAO stores a compare type and value plus two
 * field references, nstMaskFieldId and parentMaskFieldId. The two definition properties resolve
 * those ids by remote id on first read. Each resolved definition is cached in its own field, so
 * the two lookups are independent and neither triggers the other.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskFieldConstraint : EcmControl<EcmClientMaskFieldConstraintDao, EcmClientMaskFieldConstraint>
    {
        public EcmClientMaskFieldConstraint(EcmContext context, EcmClientMaskFieldConstraintDao dao) : base(context, dao) { }
        public EcmClientMaskFieldConstraint(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFieldConstraintDaoInstance()) { }

        /// <summary>
        /// Caches for NstMaskField and ParentMaskField; null means either not yet resolved or not
        /// found.
        /// </summary>
        private EcmFieldDefinition nstMaskField;
        private EcmFieldDefinition parentMaskField;

        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }
        
        [SOAP]
        public long nstMaskFieldId
        {
            get { return DAO.nstMaskFieldId; }
            set { DAO.nstMaskFieldId = value; }
        }

        [SOAP]
        public string compareType
        {
            get { return DAO.compareType; }
            set { DAO.compareType = value; }
        }

        [SOAP]
        public long parentMaskFieldId
        {
            get { return DAO.parentMaskFieldId; }
            set { DAO.parentMaskFieldId = value; }
        }

        [SOAP]
        public string compareValue
        {
            get { return DAO.compareValue; }
            set { DAO.compareValue = value; }
        }

        /// <summary>
        /// filterGroup and filterEmpty are only stored here, and no logic in this class reads them.
        /// </summary>
        [SOAP]
        public int filterGroup
        {
            get { return DAO.filterGroup; }
            set { DAO.filterGroup = value; }
        }

        [SOAP]
        public bool filterEmpty
        {
            get { return DAO.filterEmpty; }
            set { DAO.filterEmpty = value; }
        }

        [SOAPParent]
        public long EcmClientMaskFieldId
        {
            get { return DAO.EcmClientMaskFieldId; }
            set { DAO.EcmClientMaskFieldId = value; }
        }


        /// <summary>
        /// A null lookup result leaves the cache empty, so the query repeats on the next read. A
        /// definition that is found stays cached even if nstMaskFieldId changes later.
        /// ParentMaskField follows the same rule with parentMaskFieldId.
        /// </summary>
        public EcmFieldDefinition NstMaskField
        {
            get
            {
                if (nstMaskField == null)
                {
                    nstMaskField = EcmFieldDefinition.QueryByRemoteId(Context, nstMaskFieldId);
                }

                return nstMaskField;
            }
        }

        public EcmFieldDefinition ParentMaskField
        {
            get
            {
                if (parentMaskField == null)
                {
                    parentMaskField = EcmFieldDefinition.QueryByRemoteId(Context, parentMaskFieldId);
                }

                return parentMaskField;
            }
        }

    }
}
