/*
 * Stores EcmClientMaskFieldColumnDao rows via sqlite-net, overriding the base members with
 * persisted columns.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFieldColumnDao")]
    public class EcmClientMaskFieldColumnDaoSqlite : EcmClientMaskFieldColumnDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        /// <summary>
        /// position is an unchecked int; a plain table query without an ORDER BY returns rows in no
        /// guaranteed order, so callers must sort by it themselves.
        /// </summary>
        public override int position { get; set; }
        public override int width { get; set; }
        public override bool visible { get; set; }
        public override bool searchable { get; set; }
        public override string textAlign { get; set; }
        public override long ecmFieldId { get; set; }
        public override long EcmClientMaskFieldId { get; set; }
    }
}
