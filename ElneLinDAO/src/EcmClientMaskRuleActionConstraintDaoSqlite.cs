/*
 * Stores a rule action constraint as a row of the SQLite table
 * EcmClientMaskRuleActionConstraintDao; sqlite-net maps each overridden property to a column of
 * the same name.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    /// <summary>
    /// Constraint of a rule action.
    /// </summary>
    [DaoImpl]
    [Table("EcmClientMaskRuleActionConstraintDao")]
    public class EcmClientMaskRuleActionConstraintDaoSqlite : EcmClientMaskRuleActionConstraintDao
    {
        public override long remoteId { get; set; }
        public override long filterFieldId { get; set; }
        public override string chooseValue { get; set; }
        public override long compareFieldId { get; set; }
        public override string compareValue { get; set; }
        public override long constraintTableId { get; set; }
        public override int filterGroup { get; set; }
        public override bool filterEmpty { get; set; }
        /// <summary>
        /// The local id is generated by SQLite on insert and is a separate column from remoteId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// A plain column, with no index or foreign key declared on it.
        /// </summary>
        public override long EcmClientMaskRuleActionId { get; set; }
    }
}
