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
        /// A user claim and a group claim may share a remote id.
        /// </summary>
        public override string remoteId { get; set; }
        public override string name { get; set; }
        public override bool group { get; set; }
    }
}
