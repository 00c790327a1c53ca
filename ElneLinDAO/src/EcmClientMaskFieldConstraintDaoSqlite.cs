/*
 * Stores EcmClientMaskFieldConstraintDao rows via sqlite-net, one row per instance with a
 * generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFieldConstraintDao")]
    public class EcmClientMaskFieldConstraintDaoSqlite : EcmClientMaskFieldConstraintDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long nstMaskFieldId { get; set; }
        public override string compareType { get; set; }
        public override long parentMaskFieldId { get; set; }
        /// <summary>
        /// compareValue is a string column while the ids here are longs, so an absent value reads
        /// as null but an absent id as 0.
        /// </summary>
        public override string compareValue { get; set; }
        public override int filterGroup { get; set; }
        public override bool filterEmpty { get; set; }
        public override long EcmClientMaskFieldId { get; set; }
    }
}
