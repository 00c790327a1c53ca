/*
 * Stores EcmClientMaskSeparatorDao rows via sqlite-net, one row per instance with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskSeparatorDao")]
    public class EcmClientMaskSeparatorDaoSqlite : EcmClientMaskSeparatorDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string label { get; set; }
        /// <summary>
        /// maskRow is an unchecked int, 0 on a new instance.
        /// </summary>
        public override int maskRow { get; set; }
        public override bool showLabel { get; set; }
        public override bool allowMinimize { get; set; }
        /// <summary>
        /// startMinimized and allowMinimize are independent flags; nothing here stops
        /// startMinimized being true while allowMinimize is false.
        /// </summary>
        public override bool startMinimized { get; set; }
        public override string textAlign { get; set; }
        public override bool hidden { get; set; }
        public override string color { get; set; }
        public override string cellColor { get; set; }
        public override string separatorColor { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
