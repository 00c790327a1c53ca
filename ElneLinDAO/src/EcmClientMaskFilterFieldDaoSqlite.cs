/*
 * Stores EcmClientMaskFilterFieldDao rows via sqlite-net with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFilterFieldDao")]
    public class EcmClientMaskFilterFieldDaoSqlite : EcmClientMaskFilterFieldDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long ecmFieldId { get; set; }
        public override string label { get; set; }
        /// <summary>
        /// position is an unchecked int; duplicates are stored as given.
        /// </summary>
        public override int position { get; set; }
        public override long EcmMaskId { get; set; }
    }
}
