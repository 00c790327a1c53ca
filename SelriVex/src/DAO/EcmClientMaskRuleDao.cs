/*
 * Declares an abstract mask rule: a name, an Int32 position, onloadonly, onsaveonly and
 * stopProcessing flags, and an EcmClientMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskRuleDao : EcmDao
    {
        protected EcmClientMaskRuleDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String name { get; set; }
        public abstract Int32 position { get; set; }
        public abstract Boolean onloadonly { get; set; }
        public abstract Boolean onsaveonly { get; set; }
        public abstract Boolean stopProcessing { get; set; }
        public abstract Int64 EcmClientMaskId { get; set; }
    }
}
