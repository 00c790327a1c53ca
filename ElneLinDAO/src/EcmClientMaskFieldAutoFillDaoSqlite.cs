/*
 * Stores EcmClientMaskFieldAutoFillDao rows via sqlite-net, each instance being one row whose id
 * SQLite generates.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFieldAutoFillDao")]
    public class EcmClientMaskFieldAutoFillDaoSqlite : EcmClientMaskFieldAutoFillDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long nstFieldId { get; set; }
        public override long targetFieldId { get; set; }
        public override bool overwrite { get; set; }
        public override bool cascadeClear { get; set; }
        /// <summary>
        /// Plain long column with no declared relation; an unset value reads as 0.
        /// </summary>
        public override long EcmClientMaskFieldId { get; set; }
    }
}
