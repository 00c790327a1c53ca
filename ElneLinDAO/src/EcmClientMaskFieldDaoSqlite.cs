/*
 * Maps the EcmClientMaskFieldDao table through sqlite-net, giving each overridden base property
 * its own column and letting SQLite generate id on insert. Layout, text-entry limits, sort
 * settings and the owning EcmClientMaskId are all stored as flat columns, with no check across
 * them.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFieldDao")]
    public class EcmClientMaskFieldDaoSqlite : EcmClientMaskFieldDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long separatorId { get; set; }
        /// <summary>
        /// maskRow, maskColumn and colspan are unchecked ints; nothing here stops two rows from
        /// claiming the same row and column.
        /// </summary>
        public override int maskRow { get; set; }
        public override int maskColumn { get; set; }
        public override int colspan { get; set; }
        public override int textAreaColumns { get; set; }
        public override bool disabled { get; set; }
        public override bool autoComplete { get; set; }
        public override bool hybridMode { get; set; }
        public override bool required { get; set; }
        public override bool checkAgainstNst { get; set; }
        public override bool showSelectButtons { get; set; }
        public override long selectButtonDisplayFieldId { get; set; }
        public override string selectButtonOrientation { get; set; }
        public override long ecmFieldId { get; set; }
        public override string defaultValue { get; set; }
        public override string label { get; set; }
        public override string type { get; set; }
        public override int htmlMaxHeight { get; set; }
        public override string unit { get; set; }
        public override bool translate { get; set; }
        public override bool allowClone { get; set; }
        public override string textAlign { get; set; }
        public override string hint { get; set; }
        public override string placeholder { get; set; }
        public override string cellColor { get; set; }
        public override bool formatAsLabel { get; set; }
        public override bool validate { get; set; }
        public override string allowedSigns { get; set; }
        /// <summary>
        /// minLength and maxLength are independent ints, both 0 on a new instance, with no check
        /// that minLength is at most maxLength.
        /// </summary>
        public override int minLength { get; set; }
        public override int maxLength { get; set; }
        /// <summary>
        /// Each allow* flag is its own 0 or 1 column; with none set, all four read as false.
        /// </summary>
        public override bool allowUpperCharacters { get; set; }
        public override bool allowLowerCharacters { get; set; }
        public override bool allowNumbers { get; set; }
        public override bool allowWhitespaces { get; set; }
        public override long nstSortFieldId { get; set; }
        public override string nstSortDirection { get; set; }
        /// <summary>
        /// EcmClientMaskId is an ordinary long column with no foreign key, so deleting a row
        /// elsewhere does not remove these rows through the schema.
        /// </summary>
        public override long EcmClientMaskId { get; set; }
    }
}
