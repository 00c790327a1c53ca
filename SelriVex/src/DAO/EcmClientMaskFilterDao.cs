/*
 * Declares an abstract named mask filter: autoFilter, forced, visible and custom flags, an
 * applicableFor string, embeddedMaskId and scheduleMaskViewId, and an EcmMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFilterDao : EcmDao
    {
        protected EcmClientMaskFilterDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String name { get; set; }
        public abstract Boolean autoFilter { get; set; }
        public abstract Boolean forced { get; set; }
        public abstract Boolean visible { get; set; }
        public abstract String applicableFor { get; set; }
        public abstract Int64 embeddedMaskId { get; set; }
        public abstract Int64 scheduleMaskViewId { get; set; }
        public abstract Boolean custom { get; set; }
        public abstract Int64 EcmMaskId { get; set; }
    }
}
