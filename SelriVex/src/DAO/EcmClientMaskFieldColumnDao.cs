/*
 * Declares an abstract column for a mask field: position and width, visible and searchable flags,
 * text alignment, an ecmFieldId and an EcmClientMaskFieldId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFieldColumnDao : EcmDao
    {
        protected EcmClientMaskFieldColumnDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int32 position { get; set; }
        public abstract Int32 width { get; set; }
        public abstract Boolean visible { get; set; }
        public abstract Boolean searchable { get; set; }
        public abstract String textAlign { get; set; }
        public abstract Int64 ecmFieldId { get; set; }
        public abstract Int64 EcmClientMaskFieldId { get; set; }
    }
}
