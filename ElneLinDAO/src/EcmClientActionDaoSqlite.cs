/*
 * A sqlite-net row class for the table "EcmClientActionDao". Each overridden EcmClientActionDao
 * property is stored as a column with the same name.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientActionDao")]
    public class EcmClientActionDaoSqlite : EcmClientActionDao
    {
        /// <summary>
        /// SQLite assigns this key on insert. remoteId is a separate column that this class never
        /// sets.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override String name { get; set; }
        public override String description { get; set; }
        public override String icon { get; set; }
        public override String iconColor { get; set; }
        public override Boolean requiresComment { get; set; }
        public override String type { get; set; }
        public override String agbUrl { get; set; }
        public override String agbHash { get; set; }
        public override Boolean allowBatchProcess { get; set; }
    }
}
