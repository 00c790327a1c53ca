/*
 * A sqlite-net row class for the table "EcmClientFilterGroupDao", with a key that SQLite assigns
 * and two string columns.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientFilterGroupDao")]
    public class EcmClientFilterGroupDaoSqlite : EcmClientFilterGroupDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override String type { get; set; }
        public override String fulltext { get; set; }
    }
}
