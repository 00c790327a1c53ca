using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    /// <summary>
    /// Table is named after the base type; renaming it abandons stored claims.
    /// </summary>
    [DaoImpl]
    [Table(nameof(EcmUserClaimDao))]
    public class EcmUserClaimDaoSqlite : SelriVex.DAO.EcmUserClaimDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// Only one row per remote claim id; a duplicate insert fails.
        /// </summary>
        [Unique]
        public override string remoteId { get; set; }
        public override string name { get; set; }
        public override bool group { get; set; }
    }
}
