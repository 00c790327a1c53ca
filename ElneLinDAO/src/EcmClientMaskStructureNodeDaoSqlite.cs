/*
 * Stores EcmClientMaskStructureNodeDao rows via sqlite-net, one row per instance, with id
 * generated on insert.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskStructureNodeDao")]
    public class EcmClientMaskStructureNodeDaoSqlite : EcmClientMaskStructureNodeDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        /// <summary>
        /// parentId is a plain long column; nothing here checks that it matches another row's id,
        /// stays under the same EcmClientMaskStructureId, or avoids pointing back to this row.
        /// </summary>
        public override long parentId { get; set; }
        public override string displaySource { get; set; }
        public override string value { get; set; }
        public override long keyFieldId { get; set; }
        public override string icon { get; set; }
        public override string iconColor { get; set; }
        public override int position { get; set; }
        public override long sortFieldId { get; set; }
        public override string sortDirection { get; set; }
        public override long EcmClientMaskStructureId { get; set; }
    }
}
