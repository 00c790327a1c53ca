/*
 * Stores EcmClientMaskScheduleFilterFieldDao rows via sqlite-net, one row per instance.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskScheduleFilterFieldDao")]
    public class EcmClientMaskScheduleFilterFieldDaoSqlite : EcmClientMaskScheduleFilterFieldDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long ecmFieldId { get; set; }
        public override int position { get; set; }
        public override string label { get; set; }
        /// <summary>
        /// Plain long column with no foreign key; an unset value reads as 0.
        /// </summary>
        public override long EcmClientMaskScheduleViewId { get; set; }
    }
}
