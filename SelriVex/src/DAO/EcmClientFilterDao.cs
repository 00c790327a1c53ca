/*
 * Declares an abstract single filter condition: an Int64 fieldId, a compareType string, value1 and
 * value2 strings, and a structureFilter flag.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientFilterDao : EcmDao
    {
        protected EcmClientFilterDao()
        {
        }
        public abstract Int64 fieldId { get; set; }
        public abstract String compareType { get; set; }
        public abstract String value1 { get; set; }
        public abstract String value2 { get; set; }
        public abstract bool structureFilter { get; set; }
    }
}
