/*
 * Maps the EcmClientMaskDashboardItemDao table through sqlite-net, one row per instance, with
 * every column overriding a member of EcmClientMaskDashboardItemDao and id generated on insert.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskDashboardItemDao")]
    public class EcmClientMaskDashboardItemDaoSqlite : EcmClientMaskDashboardItemDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// EcmMaskId is a plain long column with no foreign key, so rows are tied to another table
        /// only by matching values, and an unset one reads as 0.
        /// </summary>
        public override long EcmMaskId { get; set; }
        public override long remoteId { get; set; }
        public override long filterId { get; set; }
        public override int position { get; set; }
        public override string label { get; set; }
        public override string icon { get; set; }
        public override string backgroundColor { get; set; }
        public override string iconColor { get; set; }
        public override string textColor { get; set; }
        public override string imageName { get; set; }
        public override string imageData { get; set; }
        public override bool showCount { get; set; }
        public override bool showFullscreenCount { get; set; }
    }
}
