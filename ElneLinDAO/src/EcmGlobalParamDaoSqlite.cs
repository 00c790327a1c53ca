/*
 * Stores global key/value parameters in table EcmGlobalParamDao, one row per key.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmGlobalParamDao))]
    public class EcmGlobalParamDaoSqlite : SelriVex.DAO.EcmGlobalParamDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// sqlite-net builds a unique index on this column, so inserting a key that already exists
        /// fails.
        /// </summary>
        [Unique]
        public override string key { get; set; }

        public override string value { get; set; }
    }
}
