/*
 * Stores EcmClientMaskStructureDao rows via sqlite-net, one row per instance with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskStructureDao")]
    public class EcmClientMaskStructureDaoSqlite : EcmClientMaskStructureDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        /// <summary>
        /// showCounts is an int, unlike the bool switches beside it, so it can hold values other
        /// than 0 and 1.
        /// </summary>
        public override int showCounts { get; set; }
        public override int position { get; set; }
        public override string name { get; set; }
        public override string label { get; set; }
        public override bool showIncomplete { get; set; }
        public override bool hideSelectedCols { get; set; }
        public override string icon { get; set; }
        public override string iconColor { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
