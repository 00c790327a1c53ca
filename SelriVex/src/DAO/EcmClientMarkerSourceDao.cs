/*
 * Declares a marker source as 43 abstract get/set properties: naming, a source and key,
 * coordinates and sizes, icon, text, border and area styling, and several behaviour flags. Many
 * settings appear twice, as a fixed value and as an Int64 ...FieldId, for example iconColor with
 * iconColorFieldId and fontSize with fontSizeFieldId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMarkerSourceDao : EcmDao
    {
        protected EcmClientMarkerSourceDao()
        {
        }
        public abstract String name { get; set; }
        public abstract String title { get; set; }
        public abstract String type { get; set; }
        public abstract Int64 sourceId { get; set; }
        public abstract Int64 keyFieldId { get; set; }
        /// <summary>
        /// keyValue is a String stored beside the Int64 keyFieldId. inactiveFieldId and
        /// inactiveValue below have the same shape.
        /// </summary>
        public abstract String keyValue { get; set; }
        public abstract Int64 xFieldId { get; set; }
        public abstract Int64 yFieldId { get; set; }
        public abstract Int64 zFieldId { get; set; }
        public abstract Int64 widthFieldId { get; set; }
        public abstract Int64 heightFieldId { get; set; }
        public abstract Int64 textFieldId { get; set; }
        public abstract String iconCss { get; set; }
        public abstract Int64 iconFieldId { get; set; }
        public abstract String iconColor { get; set; }
        public abstract Int64 iconColorFieldId { get; set; }
        public abstract String iconPosition { get; set; }
        public abstract Boolean allowCreate { get; set; }
        public abstract Boolean allowMove { get; set; }
        public abstract Int32 position { get; set; }
        public abstract String infoTitle { get; set; }
        public abstract String infoText { get; set; }
        public abstract Int64 inactiveFieldId { get; set; }
        public abstract String inactiveValue { get; set; }
        public abstract String borderStyle { get; set; }
        public abstract String borderColor { get; set; }
        public abstract Int32 borderWidth { get; set; }
        public abstract Int32 borderRadius { get; set; }
        public abstract String defaultText { get; set; }
        /// <summary>
        /// targetWidth and targetHeight are fixed Int32 sizes. They are separate from widthFieldId
        /// and heightFieldId above.
        /// </summary>
        public abstract Int32 targetWidth { get; set; }
        public abstract Int32 targetHeight { get; set; }
        public abstract Int32 iconSize { get; set; }
        public abstract Int32 fontSize { get; set; }
        public abstract Int64 fontSizeFieldId { get; set; }
        /// <summary>
        /// areaSizeType is a string. The area background color is declared twice, as the
        /// areaBackgroundColor string and as backgroundColorFieldId.
        /// </summary>
        public abstract String areaSizeType { get; set; }
        public abstract String areaBackgroundColor { get; set; }
        public abstract Int64 backgroundColorFieldId { get; set; }
        public abstract Int64 pageFieldId { get; set; }
        public abstract Boolean allowResize { get; set; }
        public abstract Boolean showCreateMask { get; set; }
        public abstract Boolean isHtml { get; set; }
        public abstract Boolean keepRatio { get; set; }
        public abstract Int64 EcmClientMaskId { get; set; }
    }
}
