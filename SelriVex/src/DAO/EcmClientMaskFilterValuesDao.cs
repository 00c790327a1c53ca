/*
 * Declares an abstract filter value: an ecmFieldId, a compareType, value1 and value2 strings, an
 * Int32 filterGroup and an EcmClientMaskFilterId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFilterValuesDao : EcmDao
    {
        protected EcmClientMaskFilterValuesDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int64 ecmFieldId { get; set; }
        public abstract String compareType { get; set; }
        public abstract String value1 { get; set; }
        public abstract String value2 { get; set; }
        public abstract Int32 filterGroup { get; set; }
        public abstract Int64 EcmClientMaskFilterId { get; set; }
    }
}
