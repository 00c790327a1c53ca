/*
 * Stores EcmClientMaskScheduleViewMappingDao rows via sqlite-net, one row per instance.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskScheduleViewMappingDao")]
    public class EcmClientMaskScheduleViewMappingDaoSqlite : EcmClientMaskScheduleViewMappingDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        /// <summary>
        /// sourceFieldId and targetFieldId are independent longs; a duplicate pair is not rejected
        /// by the schema.
        /// </summary>
        public override long sourceFieldId { get; set; }
        public override long targetFieldId { get; set; }
        public override long EcmClientMaskScheduleViewId { get; set; }
    }
}
