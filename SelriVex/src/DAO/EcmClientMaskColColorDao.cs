/*
 * Declares an abstract key/value entry: an int key and a String value, together with an
 * EcmClientMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskColColorDao : EcmDao
    {
        protected EcmClientMaskColColorDao()
        { }
        public abstract int key { get; set; }
        public abstract String value { get; set; }
        public abstract long EcmClientMaskId { get; set; }
    }
}
