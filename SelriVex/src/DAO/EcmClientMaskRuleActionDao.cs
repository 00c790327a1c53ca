/*
 * Declares an abstract action of a mask rule. It holds a type string and source table and field
 * ids. Its targets are a field, mask, label, separator and button. It also has a value, an alert
 * title, icon, icon color and width, an Int32 priority and an EcmClientMaskRuleId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskRuleActionDao : EcmDao
    {
        protected EcmClientMaskRuleActionDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String type { get; set; }
        public abstract Int64 sourceTableId { get; set; }
        public abstract Int64 sourceFieldId { get; set; }
        public abstract Int64 targetFieldId { get; set; }
        public abstract Int64 targetMaskId { get; set; }
        public abstract Int64 targetLabelId { get; set; }
        public abstract Int64 targetSeparatorId { get; set; }
        public abstract Int64 targetButtonId { get; set; }
        public abstract String value { get; set; }
        public abstract String alertTitle { get; set; }
        public abstract String alertIcon { get; set; }
        public abstract String alertIconColor { get; set; }
        public abstract Int32 alertWidth { get; set; }
        public abstract Int32 priority { get; set; }
        public abstract Int64 EcmClientMaskRuleId { get; set; }
    }
}
