/*
 * Holds named string metadata in a sqlite-net table called EcmClientMetaDao.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmClientMetaDao))]
    public class EcmClientMetaDaoSqlite : SelriVex.DAO.EcmClientMetaDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        /// <summary>
        /// This column has no Unique attribute, so several rows may share a name.
        /// </summary>
        public override string name { get; set; }
        public override string value { get; set; }
    }
}
