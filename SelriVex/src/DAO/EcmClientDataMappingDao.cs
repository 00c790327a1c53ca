/*
 * Declares an abstract mapping that pairs a definitionId and elementId with a foreignDefinitionId
 * and foreignElementId. Each half is typed Int64 plus String.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientDataMappingDao : EcmDao
    {
        protected EcmClientDataMappingDao()
        {
        }
        public abstract Int64 definitionId { get; set; }
        public abstract String elementId { get; set; }
        public abstract Int64 foreignDefinitionId { get; set; }
        public abstract String foreignElementId { get; set; }
    }
}
