/*
 * Maps the EcmClientMaskRuleConditionDao table through sqlite-net, one row per instance, storing
 * each compare setting as its own column with no check across them.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskRuleConditionDao")]
    public class EcmClientMaskRuleConditionDaoSqlite : EcmClientMaskRuleConditionDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string type { get; set; }
        public override long targetFieldId { get; set; }
        public override string targetParam { get; set; }
        public override string compareType { get; set; }
        public override long compareFieldId { get; set; }
        public override string compareValue { get; set; }
        public override long compareUserId { get; set; }
        /// <summary>
        /// compareGroupId is a string while the other compare ids are longs, so an unset group
        /// reads as null but an unset field, user, mask, button or separator id reads as 0.
        /// </summary>
        public override string compareGroupId { get; set; }
        public override long compareMaskId { get; set; }
        public override long compareButtonId { get; set; }
        public override long compareSeparatorId { get; set; }
        /// <summary>
        /// filterGroup is an unchecked int, 0 on a new instance.
        /// </summary>
        public override int filterGroup { get; set; }
        public override long EcmClientMaskRuleId { get; set; }
    }
}
