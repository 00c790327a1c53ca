/*
 * Maps the EcmClientMaskRuleActionDao table through sqlite-net, one row per instance, with every
 * target and source id kept as a plain long column and id generated on insert.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskRuleActionDao")]
    public class EcmClientMaskRuleActionDaoSqlite : EcmClientMaskRuleActionDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string type { get; set; }
        /// <summary>
        /// The source and target ids are independent columns; an unset one reads as 0, and this
        /// class does not require any particular one for a given type.
        /// </summary>
        public override long sourceTableId { get; set; }
        public override long sourceFieldId { get; set; }
        public override long targetFieldId { get; set; }
        public override long targetMaskId { get; set; }
        public override long targetLabelId { get; set; }
        public override long targetSeparatorId { get; set; }
        public override long targetButtonId { get; set; }
        public override string value { get; set; }
        public override string alertTitle { get; set; }
        public override string alertIcon { get; set; }
        public override string alertIconColor { get; set; }
        public override int alertWidth { get; set; }
        /// <summary>
        /// priority is an unchecked int; rows come back in priority order only if the query asks
        /// for it.
        /// </summary>
        public override int priority { get; set; }
        public override long EcmClientMaskRuleId { get; set; }
    }
}
