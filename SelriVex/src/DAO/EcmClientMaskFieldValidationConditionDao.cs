/*
 * Declares an abstract validation condition: a chooseValue string, a value and valueTo pair beside
 * an isRange flag, a caseSensitive flag, and an Int32 position and filterGroup. Unlike most
 * records here, it declares no id of a parent record.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFieldValidationConditionDao : EcmDao
    {
        protected EcmClientMaskFieldValidationConditionDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String chooseValue { get; set; }
        public abstract Boolean isRange { get; set; }
        public abstract String value { get; set; }
        public abstract String valueTo { get; set; }
        public abstract Boolean caseSensitive { get; set; }
        public abstract Int32 position { get; set; }
        public abstract Int32 filterGroup { get; set; }
    }
}
