/*
 * Maps the EcmClientMaskScheduleViewDao table through sqlite-net, one row per instance, with each
 * overridden base property stored as a flat column and id generated on insert. The many field ids
 * are unrelated columns as far as the schema goes, so whatever ties them together lies outside
 * this class.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskScheduleViewDao")]
    public class EcmClientMaskScheduleViewDaoSqlite : EcmClientMaskScheduleViewDao
    {
        /// <summary>
        /// sqlite-net writes the generated key back here after an insert; before that it is 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string name { get; set; }
        public override string type { get; set; }
        public override int position { get; set; }
        public override int width { get; set; }
        public override string icon { get; set; }
        public override string iconColor { get; set; }
        public override string caption { get; set; }
        public override long ecmIndexId { get; set; }
        public override long keyFieldId { get; set; }
        public override long targetFieldId { get; set; }
        public override long displayFieldId { get; set; }
        public override long groupFieldId { get; set; }
        public override long detailFieldId { get; set; }
        public override long colorFieldId { get; set; }
        public override long sortFieldId { get; set; }
        public override string sortDirection { get; set; }
        public override string highlightPosition { get; set; }
        public override string destinationMaskType { get; set; }
        /// <summary>
        /// destinationMaskType is text while destinationMaskId and the destinationMask*FieldId
        /// columns are longs; each is stored on its own, so none has to be set together with
        /// another.
        /// </summary>
        public override long destinationMaskId { get; set; }
        public override long destinationMaskIndexFieldId { get; set; }
        public override long destinationMaskMaskFieldId { get; set; }
        public override long destinationMaskIdFieldId { get; set; }
        public override long destinationLinkFieldId { get; set; }
        public override string hoverText { get; set; }
        public override long scheduleDisplayFieldId { get; set; }
        public override bool filterByView { get; set; }
        public override long displayIconFieldId { get; set; }
        public override long displayIconColorFieldId { get; set; }
        /// <summary>
        /// allowCreate and createMaskId are separate columns, so createMaskId can stay 0 while
        /// allowCreate is true, since nothing here checks the pair.
        /// </summary>
        public override bool allowCreate { get; set; }
        public override long createMaskId { get; set; }
        /// <summary>
        /// EcmClientMaskId is a plain long without a foreign key, so the schema keeps no cascade
        /// from any other row.
        /// </summary>
        public override long EcmClientMaskId { get; set; }
    }
}
