/*
 * Holds one filter constraint belonging to a rule action, linked by EcmClientMaskRuleActionId,
 * with each scalar property forwarding to the DAO record. Three ids are resolved on demand into
 * definitions: compareFieldId and filterFieldId into field definitions and constraintTableId into
 * an index definition. Each is looked up by remote id and cached in a field marked CACHE.
 */
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control {
    /// <summary>
    /// This table stores filter constraints for action rules.
    /// </summary>
    public class EcmClientMaskRuleActionConstraint : EcmControl<EcmClientMaskRuleActionConstraintDao, EcmClientMaskRuleActionConstraint> {
        public EcmClientMaskRuleActionConstraint(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskRuleActionConstraintDaoInstance()) { }

        public EcmClientMaskRuleActionConstraint(Context.EcmContext context, EcmClientMaskRuleActionConstraintDao dao) : base(context, dao) { }

        [SOAP]
        public long remoteId {
            get => DAO.remoteId;
            set => DAO.remoteId = value;
        }

        [SOAP]
        public long filterFieldId {
            get => DAO.filterFieldId;
            set => DAO.filterFieldId = value;
        }

        [SOAP]
        public string chooseValue {
            get => DAO.chooseValue;
            set => DAO.chooseValue = value;
        }

        [SOAP]
        public long compareFieldId {
            get => DAO.compareFieldId;
            set => DAO.compareFieldId = value;
        }

        [SOAP]
        public string compareValue {
            get => DAO.compareValue;
            set => DAO.compareValue = value;
        }

        [SOAP]
        public long constraintTableId {
            get => DAO.constraintTableId;
            set => DAO.constraintTableId = value;
        }

        [SOAP]
        public int filterGroup {
            get => DAO.filterGroup;
            set => DAO.filterGroup = value;
        }

        [SOAP]
        public bool filterEmpty {
            get => DAO.filterEmpty;
            set => DAO.filterEmpty = value;
        }

        [SOAPParent]
        public long EcmClientMaskRuleActionId {
            get => DAO.EcmClientMaskRuleActionId;
            set => DAO.EcmClientMaskRuleActionId = value;
        }

        /// <summary>
        /// Looked up by remote id rather than local Id; a non-null result is kept, but a null
        /// lookup is repeated on every read, and changing compareFieldId after a successful read
        /// leaves the old definition in place.
        /// </summary>
        [CACHE]
        private EcmFieldDefinition compareField;
        public EcmFieldDefinition CompareField => this.compareField ??
                                                         (this.compareField =
                                                             EcmFieldDefinition.QueryByRemoteId(this.Context,
                                                                                                this.compareFieldId));

        /// <summary>
        /// Same lookup and caching behaviour as CompareField, driven by filterFieldId.
        /// </summary>
        [CACHE]
        private EcmFieldDefinition filterField;
        public EcmFieldDefinition FilterField => this.filterField ??
                                                         (this.filterField =
                                                             EcmFieldDefinition.QueryByRemoteId(this.Context,
                                                                                                this.filterFieldId));
        /// <summary>
        /// Looks up an index definition rather than a field, using constraintTableId, with the same
        /// null and caching behaviour.
        /// </summary>
        [CACHE]
        private EcmIndexDefinition constraintTable;
        public EcmIndexDefinition ConstraintTable => this.constraintTable ??
                                               (this.constraintTable =
                                                   EcmIndexDefinition.QueryByRemoteId(this.Context,
                                                                                      this.constraintTableId));
    }
}
