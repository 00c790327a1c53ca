/*
 * Stores embedded client mask definitions in table EcmEmbeddedClientMaskDao. Each row names its
 * parent mask in EcmClientMaskId, a long column with no constraint on it.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmEmbeddedClientMaskDao))]
    public class EcmEmbeddedClientMaskDaoSqlite : SelriVex.DAO.EcmEmbeddedClientMaskDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string name { get; set; }
        public override string type { get; set; }
        public override long mainMaskId { get; set; }
        /// <summary>
        /// This reads back as 0 when never set, as the other int and long columns do.
        /// </summary>
        public override int position { get; set; }
        /// <summary>
        /// Saved as plain text exactly as set; this class does not parse it.
        /// </summary>
        public override string whereClause { get; set; }
        public override string iframeUrl { get; set; }
        public override string iconCss { get; set; }
        public override string iconColor { get; set; }
        public override long EcmClientMaskId { get; set; }

    }
}
