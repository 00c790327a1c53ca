/*
 * Stores EcmClientMaskPrintTemplateDao rows via sqlite-net with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskPrintTemplateDao")]
    public class EcmClientMaskPrintTemplateDaoSqlite : EcmClientMaskPrintTemplateDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string label { get; set; }
        public override string fileName { get; set; }
        public override string data { get; set; }
        /// <summary>
        /// md5sum is stored as given next to data; nothing here computes it or checks it against
        /// data.
        /// </summary>
        public override string md5sum { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
