/*
 * Stores user key/value parameters in table EcmUserParamDao, one row per key.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmUserParamDao))]
    public class EcmUserParamDaoSqlite : SelriVex.DAO.EcmUserParamDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// This column has a unique index, so a second insert with the same key fails instead of
        /// adding a row.
        /// </summary>
        [Unique]
        public override string key { get; set; }

        public override string value { get; set; }
    }
}
