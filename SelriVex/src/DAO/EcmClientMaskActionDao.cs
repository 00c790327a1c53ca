/*
 * Declares an abstract mask action with a remote id, an int position, a label and an
 * EcmClientMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskActionDao : EcmDao
    {
        protected EcmClientMaskActionDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract int position { get; set; }
        public abstract String label { get; set; }
        public abstract long EcmClientMaskId { get; set; }
    }
}
