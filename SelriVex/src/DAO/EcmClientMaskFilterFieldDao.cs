/*
 * Declares an abstract filter field of a mask: an ecmFieldId, a label, an Int32 position and an
 * EcmMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFilterFieldDao : EcmDao
    {
        protected EcmClientMaskFilterFieldDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int64 ecmFieldId { get; set; }
        public abstract String label { get; set; }
        public abstract Int32 position { get; set; }
        public abstract Int64 EcmMaskId { get; set; }
    }
}
