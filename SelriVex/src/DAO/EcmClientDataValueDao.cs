/*
 * Declares an abstract value record: the raw value and its displayValue as strings, plus the Int64
 * ids ecmFieldId and EcmClientDataElementId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientDataValueDao : EcmDao
    {
        protected EcmClientDataValueDao()
        {
        }
        public abstract Int64 ecmFieldId { get; set; }
        public abstract String value { get; set; }
        public abstract String displayValue { get; set; }
        public abstract Int64 EcmClientDataElementId { get; set; }
    }
}
