/*
 * Stores EcmClientMaskFieldValidationConditionDao rows via sqlite-net; apart from the generated id
 * and remoteId, the columns are plain values and no owning id is stored.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFieldValidationConditionDao")]
    public class EcmClientMaskFieldValidationConditionDaoSqlite : EcmClientMaskFieldValidationConditionDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string chooseValue { get; set; }
        /// <summary>
        /// isRange is a separate column; the class does not check that valueTo is filled when
        /// isRange is true or empty when it is false.
        /// </summary>
        public override bool isRange { get; set; }
        public override string value { get; set; }
        public override string valueTo { get; set; }
        public override bool caseSensitive { get; set; }
        public override int position { get; set; }
        public override int filterGroup { get; set; }
    }
}
