/*
 * Stores EcmClientMaskRuleDao rows via sqlite-net, one row per instance with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskRuleDao")]
    public class EcmClientMaskRuleDaoSqlite : EcmClientMaskRuleDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string name { get; set; }
        public override int position { get; set; }
        /// <summary>
        /// onloadonly and onsaveonly are independent bool columns; nothing here prevents both from
        /// being true.
        /// </summary>
        public override bool onloadonly { get; set; }
        public override bool onsaveonly { get; set; }
        public override bool stopProcessing { get; set; }
        public override long EcmClientMaskId { get; set; }
    }
}
