/*
 * A sqlite-net row class for the table "EcmClientFilterDao". It holds a field id, a compareType
 * string and up to two comparison values, and id is the key that SQLite assigns.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientFilterDao")]
    public class EcmClientFilterDaoSqlite : EcmClientFilterDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override Int64 fieldId { get; set; }
        public override String compareType { get; set; }
        public override String value1 { get; set; }
        public override String value2 { get; set; }
        public override bool structureFilter { get; set; }
    }
}
