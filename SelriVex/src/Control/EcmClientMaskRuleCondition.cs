/*
 * Holds one condition of a client mask rule as a wrapper over its DAO: each data property reads
 * and writes the matching DAO field, so the object's only state of its own is five lookup caches.
 * Properties tagged SOAP carry the condition's data, and EcmClientMaskRuleId, tagged SOAPParent,
 * links it to its rule. The string in type is meant to hold one of the TYPE_ constants, though
 * nothing here checks it. TargetField, CompareField, CompareMask, CompareButton and
 * CompareSeparator turn stored ids into objects by calling QueryByRemoteId through the context on
 * first read.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskRuleCondition : EcmControl<EcmClientMaskRuleConditionDao, EcmClientMaskRuleCondition>
    {
        /// <summary>
        /// Wraps a DAO the caller already has, while the other constructor gets a DAO from the
        /// context's DaoProvider.
        /// </summary>
        public EcmClientMaskRuleCondition(EcmContext context, EcmClientMaskRuleConditionDao dao) : base(context, dao) { }
        public EcmClientMaskRuleCondition(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskRuleConditionDaoInstance()) { }

        /// <summary>
        /// Id is the local DAO id, kept apart from remoteId, and the lookup properties below pass
        /// the stored ids to QueryByRemoteId rather than using this one.
        /// </summary>
        public override long Id { get { return DAO.id; } set { DAO.id = value; } }
       
        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public string type { get { return DAO.type; } set { DAO.type = value; } }
        [SOAP]
        public long targetFieldId { get { return DAO.targetFieldId; } set { DAO.targetFieldId = value; } }
        [SOAP]
        public string targetParam { get { return DAO.targetParam; } set { DAO.targetParam = value; } }
        [SOAP]
         public string compareType { get { return DAO.compareType; } set { DAO.compareType = value; } }
        [SOAP]
        public long compareFieldId { get { return DAO.compareFieldId; } set { DAO.compareFieldId = value; } }
        [SOAP]
      public string compareValue { get { return DAO.compareValue; } set { DAO.compareValue = value; } }
        [SOAP]
       public long compareUserId { get { return DAO.compareUserId; } set { DAO.compareUserId = value; } }
        [SOAP]
        public string compareGroupId { get { return DAO.compareGroupId; } set { DAO.compareGroupId = value; } }
        [SOAP]
        public long compareMaskId { get { return DAO.compareMaskId; } set { DAO.compareMaskId = value; } }
        [SOAP]
        public long compareButtonId { get { return DAO.compareButtonId; } set { DAO.compareButtonId = value; } }
        [SOAP]
        public long compareSeparatorId { get { return DAO.compareSeparatorId; } set { DAO.compareSeparatorId = value; } }
        [SOAP]
        public int filterGroup { get { return DAO.filterGroup; } set { DAO.filterGroup = value; } }


        [SOAPParent]
        public long EcmClientMaskRuleId { get { return DAO.EcmClientMaskRuleId; } set { DAO.EcmClientMaskRuleId = value; } }
        

        /// <summary>
        /// Values for the type property; they are plain strings, and nothing in this class limits
        /// type to them.
        /// </summary>
        public const string TYPE_ONBUTTONCLICK = "ONBUTTONCLICK";
        public const string TYPE_ONMASKACTION = "ONMASKACTION";
        public const string TYPE_ONMASKFIELDVALUE = "ONMASKFIELDVALUE";
        public const string TYPE_ONUSERPARAM = "ONUSERPARAM";
        public const string TYPE_ONCONFIGPARAM = "ONCONFIGPARAM";
        public const string TYPE_ONPARENTMASK = "ONPARENTMASK";
        public const string TYPE_ISMANDATORY = "ISMANDATORY";
        public const string TYPE_ONPARENTMASKFIELDVALUE = "ONPARENTMASKFIELDVALUE";
        public const string TYPE_ONMASKSEPARATORTOGGLE = "ONMASKSEPARATORTOGGLE";
        public const string TYPE_ONMAINMASK = "ONMAINMASK";
        public const string TYPE_ONPLAINVALUE = "ONPLAINVALUE";
        public const string TYPE_ONCURRENTCUSTOMER = "ONCURRENTCUSTOMER";
        public const string TYPE_ONCURRENTUSER = "ONCURRENTUSER";
        public const string TYPE_ONCURRENTUSERGROUP = "ONCURRENTUSERGROUP";


        /// <summary>
        /// Cache for TargetField: the first read queries by targetFieldId and keeps the result, and
        /// a later change to targetFieldId does not clear it, so the earlier field is still
        /// returned; if the query gives null, every read queries again.
        /// </summary>
        private EcmFieldDefinition targetField;
        public EcmFieldDefinition TargetField
        {
            get
            {
                if (targetField == null)
                {
                    targetField = EcmFieldDefinition.QueryByRemoteId(Context, targetFieldId);
                }
                return targetField;
            }
        }

        /// <summary>
        /// Same lazy pattern as TargetField, driven by compareFieldId.
        /// </summary>
        private EcmFieldDefinition compareField;
        public EcmFieldDefinition CompareField
        {
            get
            {
                if (compareField == null)
                {
                    compareField = EcmFieldDefinition.QueryByRemoteId(Context, compareFieldId);
                }
                return compareField;
            }
        }

        /// <summary>
        /// Resolves compareMaskId through EcmClientMask.QueryByRemoteId on first read and caches it
        /// like the field lookups above.
        /// </summary>
        private EcmClientMask compareMask;
        public EcmClientMask CompareMask
        {
            get
            {
                if (compareMask == null)
                {
                    compareMask = EcmClientMask.QueryByRemoteId(Context, compareMaskId);
                }
                return compareMask;
            }
        }

        /// <summary>
        /// Cached lookup of compareButtonId, following the same rules as TargetField.
        /// </summary>
        private EcmClientMaskButton compareButton;
        public EcmClientMaskButton CompareButton
        {
            get
            {
                if (compareButton == null)
                {
                    compareButton = EcmClientMaskButton.QueryByRemoteId(Context, compareButtonId);
                }
                return compareButton;
            }
        }

        /// <summary>
        /// Cached lookup of compareSeparatorId through EcmClientMaskSeparator.QueryByRemoteId.
        /// </summary>
        private EcmClientMaskSeparator compareSeparator;
        public EcmClientMaskSeparator CompareSeparator
        {
            get
            {
                if (compareSeparator == null)
                {
                    compareSeparator = EcmClientMaskSeparator.QueryByRemoteId(Context, compareSeparatorId);
                }
                return compareSeparator;
            }
        }

        /// <summary>
        /// Gives a short label such as "[42] ONBUTTONCLICK" for remoteId 42 and that type; a null
        /// type leaves "[42] " because string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "[" + remoteId.ToString() + "] " + type;
        }
    }
}
