/*
 * Declares an abstract filter group that holds only a type string and a fulltext string.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientFilterGroupDao : EcmDao
    {
        protected EcmClientFilterGroupDao()
        {
        }
        public abstract String type { get; set; }
        public abstract String fulltext { get; set; }
    }
}
