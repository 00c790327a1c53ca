/*
 * Stores EcmClientMaskLabelDao rows via sqlite-net, one row per instance with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskLabelDao")]
    public class EcmClientMaskLabelDaoSqlite : EcmClientMaskLabelDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        /// <summary>
        /// maskRow, maskColumn and colspan are unchecked ints, so overlapping positions are stored
        /// as given.
        /// </summary>
        public override int maskRow { get; set; }
        public override int maskColumn { get; set; }
        public override int colspan { get; set; }
        public override string label { get; set; }
        public override string textAlign { get; set; }
        public override bool bold { get; set; }
        public override bool underline { get; set; }
        public override bool italic { get; set; }
        /// <summary>
        /// fontSize is an int with no range check; 0 is stored as 0 and is not replaced by any
        /// default here.
        /// </summary>
        public override int fontSize { get; set; }
        public override string fontColor { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
