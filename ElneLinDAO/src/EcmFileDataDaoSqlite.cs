/*
 * Holds file content as text rows in table EcmFileDataDao, each with a name, an md5sum string and
 * a partsLeft counter.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmFileDataDao))]
    public class EcmFileDataDaoSqlite : SelriVex.DAO.EcmFileDataDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        /// <summary>
        /// Not unique here, so several rows can share one fileId.
        /// </summary>
        public override string fileId { get; set; }
        public override string name { get; set; }
        public override string data { get; set; }
        public override string md5sum { get; set; }
        public override int partsLeft { get; set; }
    }
}
