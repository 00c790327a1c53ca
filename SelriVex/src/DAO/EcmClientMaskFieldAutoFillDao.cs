/*
 * Declares an abstract auto-fill entry: an nstFieldId, a targetFieldId, overwrite and cascadeClear
 * flags, and an EcmClientMaskFieldId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFieldAutoFillDao : EcmDao
    {

        protected EcmClientMaskFieldAutoFillDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int64 nstFieldId { get; set; }
        public abstract Int64 targetFieldId { get; set; }
        public abstract Boolean overwrite { get; set; }
        public abstract Boolean cascadeClear { get; set; }
        public abstract Int64 EcmClientMaskFieldId { get; set; }
    }
}
