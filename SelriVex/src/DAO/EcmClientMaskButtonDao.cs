/*
 * Declares an abstract button placed on a mask grid: row, column, colspan and rowspan, a width
 * with a separate widthUnity string, text and field alignment, label and hint, icon and cell
 * colors, an action type and target, and a multiline flag.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskButtonDao : EcmDao
    {
        protected EcmClientMaskButtonDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract int maskRow { get; set; }
        public abstract int maskColumn { get; set; }
        public abstract int width { get; set; }
        public abstract string widthUnity { get; set; }
        public abstract string textAlign { get; set; }
        public abstract string fieldAlign { get; set; }
        public abstract string label { get; set; }
        public abstract string hint { get; set; }
        /// <summary>
        /// colspan is declared int and rowspan Int32. Both are System.Int32, so the two behave the
        /// same.
        /// </summary>
        public abstract int colspan { get; set; }
        public abstract Int32 rowspan { get; set; }
        public abstract string iconCss { get; set; }
        public abstract string iconColor { get; set; }
        public abstract string cellColor { get; set; }
        public abstract string iconPosition { get; set; }
        public abstract string actionType { get; set; }
        public abstract string targetElementAction { get; set; }
        public abstract Boolean multiline { get; set; }
        public abstract long EcmClientMaskId { get; set; }
    }
}
