/*
 * A sqlite-net row class for the table "EcmClientMarkerSourceDao", with one column per overridden
 * property. It mixes fixed values (colours, sizes, texts, flags) with Int64 columns whose names
 * end in FieldId.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMarkerSourceDao")]
    public class EcmClientMarkerSourceDaoSqlite : EcmClientMarkerSourceDao
    {
        /// <summary>
        /// SQLite assigns this key on insert. sourceId is an ordinary column.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override String name { get; set; }
        public override String title { get; set; }
        public override String type { get; set; }
        public override Int64 sourceId { get; set; }
        public override Int64 keyFieldId { get; set; }
        public override String keyValue { get; set; }
        /// <summary>
        /// The FieldId columns are non-nullable Int64, so an object that never sets one is stored
        /// with 0 rather than NULL.
        /// </summary>
        public override Int64 xFieldId { get; set; }
        public override Int64 yFieldId { get; set; }
        public override Int64 zFieldId { get; set; }
        public override Int64 widthFieldId { get; set; }
        public override Int64 heightFieldId { get; set; }
        public override Int64 textFieldId { get; set; }
        public override String iconCss { get; set; }
        public override Int64 iconFieldId { get; set; }
        /// <summary>
        /// Several values come as a pair of a fixed value and a FieldId value, such as iconColor
        /// and iconColorFieldId, or fontSize and fontSizeFieldId. Both are stored, and this class
        /// does not choose between them.
        /// </summary>
        public override String iconColor { get; set; }
        public override Int64 iconColorFieldId { get; set; }
        public override String iconPosition { get; set; }
        public override Boolean allowCreate { get; set; }
        public override Boolean allowMove { get; set; }
        public override Int32 position { get; set; }
        public override String infoTitle { get; set; }
        public override String infoText { get; set; }
        public override Int64 inactiveFieldId { get; set; }
        public override String inactiveValue { get; set; }
        public override String borderStyle { get; set; }
        public override String borderColor { get; set; }
        public override Int32 borderWidth { get; set; }
        public override Int32 borderRadius { get; set; }
        public override String defaultText { get; set; }
        public override Int32 targetWidth { get; set; }
        public override Int32 targetHeight { get; set; }
        public override Int32 iconSize { get; set; }
        public override Int32 fontSize { get; set; }
        public override Int64 fontSizeFieldId { get; set; }
        public override String areaSizeType { get; set; }
        public override String areaBackgroundColor { get; set; }
        public override Int64 backgroundColorFieldId { get; set; }
        public override Int64 pageFieldId { get; set; }
        public override Boolean allowResize { get; set; }
        public override Boolean showCreateMask { get; set; }
        public override Boolean isHtml { get; set; }
        public override Boolean keepRatio { get; set; }
        /// <summary>
        /// An Int64 link column with no declared constraint; like the FieldId columns, it is
        /// written as 0 when unset.
        /// </summary>
        public override Int64 EcmClientMaskId { get; set; }
    }
}
