/*
 * Records one commit result per row in table EcmCommitStatusDao: element and revision ids, a
 * success flag and a path.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{   

    [DaoImpl]
    [Table(nameof(EcmCommitStatusDao))]
    public class EcmCommitStatusDaoSqlite : SelriVex.DAO.EcmCommitStatusDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override string elementId { get; set; }
        public override string revisionId { get; set; }
        /// <summary>
        /// sqlite-net stores bool columns as SQLite integers 0 or 1.
        /// </summary>
        public override bool success { get; set; }
        public override string path { get; set; }
        public override bool openPath { get; set; }
    }
}
