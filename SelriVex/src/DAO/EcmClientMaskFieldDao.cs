/*
 * Declares a field placed on a mask as 38 abstract get/set properties. They cover grid placement,
 * behaviour flags, select buttons, the default value and label, formatting, validation limits and
 * nst sorting. Like the other DAO classes beside it, it has no storage or logic of its own.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskFieldDao : EcmDao
    {
        protected EcmClientMaskFieldDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract long separatorId { get; set; }
        /// <summary>
        /// maskRow is int while maskColumn and colspan are Int32, which is the same type under
        /// another spelling.
        /// </summary>
        public abstract int maskRow { get; set; }
        public abstract Int32 maskColumn { get; set; }
        public abstract Int32 colspan { get; set; }
        public abstract Int32 textAreaColumns { get; set; }
        public abstract Boolean disabled { get; set; }
        public abstract Boolean autoComplete { get; set; }
        public abstract Boolean hybridMode { get; set; }
        public abstract Boolean required { get; set; }
        public abstract Boolean checkAgainstNst { get; set; }
        /// <summary>
        /// showSelectButtons comes with a display field id and an orientation string.
        /// </summary>
        public abstract Boolean showSelectButtons { get; set; }
        public abstract Int64 selectButtonDisplayFieldId { get; set; }
        public abstract String selectButtonOrientation { get; set; }
        public abstract Int64 ecmFieldId { get; set; }
        public abstract String defaultValue { get; set; }
        public abstract String label { get; set; }
        public abstract String type { get; set; }
        public abstract Int32 htmlMaxHeight { get; set; }
        public abstract String unit { get; set; }
        public abstract Boolean translate { get; set; }
        public abstract Boolean allowClone { get; set; }
        public abstract String textAlign { get; set; }
        public abstract String hint { get; set; }
        public abstract String placeholder { get; set; }
        public abstract String cellColor { get; set; }
        public abstract Boolean formatAsLabel { get; set; }
        /// <summary>
        /// validate is followed by the input-rule settings: allowedSigns, a minLength and maxLength
        /// pair, and four allow flags for upper case, lower case, numbers and whitespace.
        /// </summary>
        public abstract Boolean validate { get; set; }
        public abstract String allowedSigns { get; set; }
        public abstract Int32 minLength { get; set; }
        public abstract Int32 maxLength { get; set; }
        public abstract Boolean allowUpperCharacters { get; set; }
        public abstract Boolean allowLowerCharacters { get; set; }
        public abstract Boolean allowNumbers { get; set; }
        public abstract Boolean allowWhitespaces { get; set; }
        public abstract Int64 nstSortFieldId { get; set; }
        public abstract String nstSortDirection { get; set; }
        public abstract Int64 EcmClientMaskId { get; set; }
    }
}
