/*
 * Declares an abstract rule action constraint: a filterFieldId and chooseValue, a compareFieldId
 * and compareValue, a constraintTableId, an Int32 filterGroup, a filterEmpty flag and an
 * EcmClientMaskRuleActionId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskRuleActionConstraintDao : EcmDao
    {
        protected EcmClientMaskRuleActionConstraintDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int64 filterFieldId { get; set; }
        public abstract String chooseValue { get; set; }
        public abstract Int64 compareFieldId { get; set; }
        public abstract String compareValue { get; set; }
        public abstract Int64 constraintTableId { get; set; }
        public abstract Int32 filterGroup { get; set; }
        public abstract Boolean filterEmpty { get; set; }
        public abstract Int64 EcmClientMaskRuleActionId { get; set; }
    }
}
