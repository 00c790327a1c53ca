/*
 * Declares an abstract mask column: the field it shows, width, position, alignment and label, a
 * type and unit, a set of display flags including three hideIf variants, and an ecmMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskColumnDao : EcmDao
    {

        protected EcmClientMaskColumnDao()
        {
        }
        public abstract long remoteId { get; set; }
        /// <summary>
        /// long and Int64 are the same type, so remoteId and ecmFieldId differ only in spelling.
        /// </summary>
        public abstract Int64 ecmFieldId { get; set; }
        public abstract Int32 width { get; set; }
        public abstract Int32 position { get; set; }
        public abstract String textAlign { get; set; }
        public abstract String label { get; set; }
        public abstract Boolean wrapLine { get; set; }
        public abstract Boolean collapsible { get; set; }
        public abstract Boolean translate { get; set; }
        public abstract String type { get; set; }
        public abstract Boolean showLabel { get; set; }
        public abstract String unit { get; set; }
        public abstract Boolean hideIfEmpty { get; set; }
        public abstract Boolean hideIfUnique { get; set; }
        public abstract Boolean hideIfEmbedded { get; set; }
        public abstract Boolean visible { get; set; }
        public abstract Int64 ecmMaskId { get; set; }
    }
}
