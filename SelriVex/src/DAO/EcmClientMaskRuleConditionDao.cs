/*
 * Declares an abstract rule condition: a type, a target field id and parameter, a compareType,
 * compare values and ids of several kinds, an Int32 filterGroup and an EcmClientMaskRuleId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskRuleConditionDao : EcmDao
    {
        protected EcmClientMaskRuleConditionDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String type { get; set; }
        public abstract Int64 targetFieldId { get; set; }
        public abstract String targetParam { get; set; }
        public abstract String compareType { get; set; }
        public abstract Int64 compareFieldId { get; set; }
        public abstract String compareValue { get; set; }
        public abstract Int64 compareUserId { get; set; }
        /// <summary>
        /// compareGroupId is a String, while every other compare id here is Int64.
        /// </summary>
        public abstract String compareGroupId { get; set; }
        public abstract Int64 compareMaskId { get; set; }
        public abstract Int64 compareButtonId { get; set; }
        public abstract Int64 compareSeparatorId { get; set; }
        public abstract Int32 filterGroup { get; set; }
        public abstract Int64 EcmClientMaskRuleId { get; set; }
    }
}
