/*
 * Stores key/value preferences in table EcmPreferenceDao.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmPreferenceDao))]
    public class EcmPreferenceDaoSqlite : SelriVex.DAO.EcmPreferenceDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// Unlike the global and user param tables, this key has no Unique attribute, so duplicate
        /// keys are allowed.
        /// </summary>
        public override string key { get; set; }
        public override string value { get; set; }
    }
}
