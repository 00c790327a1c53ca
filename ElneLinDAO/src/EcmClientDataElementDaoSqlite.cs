/*
 * A sqlite-net row class for the table "EcmClientDataElementDao". Each overridden property is a
 * column, and id is the key that SQLite assigns.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientDataElementDao")]
    public class EcmClientDataElementDaoSqlite : EcmClientDataElementDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override String elementId { get; set; }
        public override bool deleted { get; set; }
        public override bool isreadonly { get; set; }
    }
}
