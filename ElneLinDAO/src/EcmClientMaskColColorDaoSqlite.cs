/*
 * A sqlite-net row class for the table "EcmClientMaskColColorDao". It maps an int key to a string
 * value for each EcmClientMaskId.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskColColorDao")]
    public class EcmClientMaskColColorDaoSqlite : EcmClientMaskColColorDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override int key { get; set; }
        public override String value { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
