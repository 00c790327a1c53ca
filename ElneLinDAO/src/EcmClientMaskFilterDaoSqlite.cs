/*
 * Stores EcmClientMaskFilterDao rows via sqlite-net, each instance one row with a
 * database-generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFilterDao")]
    public class EcmClientMaskFilterDaoSqlite : EcmClientMaskFilterDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string name { get; set; }
        public override bool autoFilter { get; set; }
        public override bool forced { get; set; }
        public override bool visible { get; set; }
        public override string applicableFor { get; set; }
        /// <summary>
        /// embeddedMaskId and scheduleMaskViewId are independent long columns, both 0 when unset;
        /// nothing here requires one or the other.
        /// </summary>
        public override long embeddedMaskId { get; set; }
        public override long scheduleMaskViewId { get; set; }
        public override bool custom { get; set; }
        public override long EcmMaskId { get; set; }
    }
}
