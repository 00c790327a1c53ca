/*
 * A sqlite-net row class for the table "EcmClientFileInfoDao". It stores a file's size, part
 * layout, flags, and the element, definition and path it belongs to, with every overridden
 * property as one column.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientFileInfoDao")]
    public class EcmClientFileInfoDaoSqlite : EcmClientFileInfoDao
    {
        /// <summary>
        /// SQLite assigns this key on insert. fileid is an independent string column.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override String fileid { get; set; }
        public override String name { get; set; }
        public override String transferType { get; set; }
        public override Boolean changed { get; set; }
        public override Int64 size { get; set; }
        /// <summary>
        /// partCount and partSize are stored exactly as given; nothing here checks them against
        /// size.
        /// </summary>
        public override Int32 partCount { get; set; }
        public override Int32 partSize { get; set; }
        public override Int64 EcmClientDataElementId { get; set; }
        public override Int64 definitionId { get; set; }
        public override String elementId { get; set; }
        public override String AbsolutePath { get; set; }
        public override bool needsCommit { get; set; }
        public override String subRoot { get; set; }
        public override Boolean onlineCache { get; set; }
    }
}
