/*
 * Maps the EcmClientMaskIconDao table through sqlite-net, one row per instance, each property
 * overriding the base member and id generated on insert.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskIconDao")]
    public class EcmClientMaskIconDaoSqlite : EcmClientMaskIconDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string name { get; set; }
        public override string title { get; set; }
        /// <summary>
        /// iconSource sits beside iconFieldId and icon, and colorSource beside colorFieldId and
        /// color; all are stored side by side, and this class does not check which of them is
        /// filled.
        /// </summary>
        public override string iconSource { get; set; }
        public override long iconFieldId { get; set; }
        public override string icon { get; set; }
        public override string colorSource { get; set; }
        public override long colorFieldId { get; set; }
        public override string color { get; set; }
        /// <summary>
        /// rowPos and colPos are unchecked ints, 0 on a new instance.
        /// </summary>
        public override int rowPos { get; set; }
        public override int colPos { get; set; }
        public override bool overwriteContent { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
