/*
 * A sqlite-net row class for the table "EcmClientMaskButtonDao". It holds a button's grid cell
 * (maskRow, maskColumn, colspan, rowspan), its width and unit, its texts and colours, and its
 * action strings.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskButtonDao")]
    public class EcmClientMaskButtonDaoSqlite : EcmClientMaskButtonDao
    {
        /// <summary>
        /// SQLite assigns this key on insert. remoteId is kept beside it as an ordinary column.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override int maskRow { get; set; }
        public override int maskColumn { get; set; }
        public override int width { get; set; }
        public override string widthUnity { get; set; }
        public override string textAlign { get; set; }
        public override string fieldAlign { get; set; }
        public override string label { get; set; }
        public override string hint { get; set; }
        /// <summary>
        /// colspan and rowspan are stored as given, including 0 or negative values.
        /// </summary>
        public override int colspan { get; set; }
        public override Int32 rowspan { get; set; }
        public override string iconCss { get; set; }
        public override string iconColor { get; set; }
        public override string cellColor { get; set; }
        public override string iconPosition { get; set; }
        public override string actionType { get; set; }
        public override string targetElementAction { get; set; }
        public override Boolean multiline { get; set; }
        /// <summary>
        /// Links to a mask by value only; no constraint is declared.
        /// </summary>
        public override long EcmClientMaskId { get; set; }
    }
}
