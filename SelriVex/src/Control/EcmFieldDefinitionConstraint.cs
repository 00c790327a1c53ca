/*
 * Wraps one constraint attached to a field definition. Every [SOAP] property forwards to the DAO,
 * and [SOAPParent] holds the owning field definition's id. CompareField and LookupField resolve
 * their ids to field definitions by remote id on first read and keep the result in [CACHE] fields.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Rules;
using SelriVex.Storage;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmFieldDefinitionConstraint : EcmControl<EcmFieldDefinitionConstraintDao, EcmFieldDefinitionConstraint>
    {
        public EcmFieldDefinitionConstraint(EcmContext context, EcmFieldDefinitionConstraintDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// Starts from a fresh DAO supplied by the context's DaoProvider.
        /// </summary>
        public EcmFieldDefinitionConstraint(EcmContext context) : base(context, context.DaoProvider.EcmFieldDefinitionConstraintDaoInstance())
        {

        }

        public override long Id { get => DAO.id; set => DAO.id = value; }
        [SOAP] public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        [SOAP] public long lookupFieldId { get => DAO.lookupFieldId; set => DAO.lookupFieldId = value; }
        [SOAP] public string chooseValue { get => DAO.chooseValue; set => DAO.chooseValue = value; }
        [SOAP] public long compareFieldId { get => DAO.compareFieldId; set => DAO.compareFieldId = value; }
        [SOAP] public string compareValue { get => DAO.compareValue; set => DAO.compareValue = value; }
        [SOAP] public int filterGroup { get => DAO.filterGroup; set => DAO.filterGroup = value; }
        [SOAP] public bool filterEmpty { get => DAO.filterEmpty; set => DAO.filterEmpty = value; }
        [SOAPParent] public long EcmFieldDefinitionId { get => DAO.EcmFieldDefinitionId; set => DAO.EcmFieldDefinitionId = value; }


        [CACHE] private EcmFieldDefinition compareField = null;
        public EcmFieldDefinition CompareField
        {
            get
            {
                // ??= assigns only while the cache is null, so a null query result leads to a new
                // query on the next read.
                return compareField ??= EcmFieldDefinition.QueryByRemoteId(Context, compareFieldId);
            }
        }

        [CACHE] private EcmFieldDefinition lookupField = null;
        public EcmFieldDefinition LookupField
        {
            get
            {
                // Same pattern as CompareField, written out: the field is queried by
                // lookupFieldId, a remote id, whenever the cache is still null.
                if (lookupField == null)
                {
                    lookupField = EcmFieldDefinition.QueryByRemoteId(Context, lookupFieldId);
                }
                return lookupField;
            }
        }
    }
}
