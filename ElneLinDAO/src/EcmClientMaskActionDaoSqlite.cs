/*
 * A sqlite-net row class for the table "EcmClientMaskActionDao". It stores remoteId, a position, a
 * label, and an EcmClientMaskId that ties it to a mask by value only.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskActionDao")]
    public class EcmClientMaskActionDaoSqlite : EcmClientMaskActionDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override int position { get; set; }
        public override String label { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
