/*
 * Declares an abstract text label on a mask grid: row, column and colspan, the label text and
 * alignment, bold, underline and italic flags, an Int32 fontSize and a fontColor string, plus an
 * EcmClientMaskId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskLabelDao : EcmDao
    {
        protected EcmClientMaskLabelDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int32 maskRow { get; set; }
        public abstract Int32 maskColumn { get; set; }
        public abstract Int32 colspan { get; set; }
        public abstract String label { get; set; }
        public abstract String textAlign { get; set; }
        public abstract Boolean bold { get; set; }
        public abstract Boolean underline { get; set; }
        public abstract Boolean italic { get; set; }
        public abstract Int32 fontSize { get; set; }
        public abstract String fontColor { get; set; }
        public abstract Int64 EcmClientMaskId { get; set; }
    }
}
