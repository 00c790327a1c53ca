/*
 * Stores EcmClientMaskScheduleConstraintDao rows via sqlite-net with a generated id.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskScheduleConstraintDao")]
    public class EcmClientMaskScheduleConstraintDaoSqlite : EcmClientMaskScheduleConstraintDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long filterFieldId { get; set; }
        public override string chooseValue { get; set; }
        public override string compareValue { get; set; }
        /// <summary>
        /// filterGroup and displayGroup are separate unchecked ints, both 0 when unset.
        /// </summary>
        public override int filterGroup { get; set; }
        public override int displayGroup { get; set; }
        public override long EcmClientMaskScheduleViewId { get; set; }
    }
}
