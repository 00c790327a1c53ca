/*
 * Declares an abstract mask field constraint: an nstMaskFieldId, a compareType, a
 * parentMaskFieldId, a compareValue, an Int32 filterGroup and a filterEmpty flag, plus an
 * EcmClientMaskFieldId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFieldConstraintDao : EcmDao
    {
        protected EcmClientMaskFieldConstraintDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int64 nstMaskFieldId { get; set; }
        public abstract String compareType { get; set; }
        public abstract Int64 parentMaskFieldId { get; set; }
        public abstract String compareValue { get; set; }
        public abstract Int32 filterGroup { get; set; }
        public abstract Boolean filterEmpty { get; set; }
        public abstract Int64 EcmClientMaskFieldId { get; set; }
    }
}
