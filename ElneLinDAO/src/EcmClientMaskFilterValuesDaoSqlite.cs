/*
 * Stores EcmClientMaskFilterValuesDao rows via sqlite-net, one row per instance.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskFilterValuesDao")]
    public class EcmClientMaskFilterValuesDaoSqlite : EcmClientMaskFilterValuesDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long ecmFieldId { get; set; }
        public override string compareType { get; set; }
        /// <summary>
        /// value1 and value2 are stored independently as nullable strings; this class enforces no
        /// link between them and compareType.
        /// </summary>
        public override string value1 { get; set; }
        public override string value2 { get; set; }
        public override int filterGroup { get; set; }
        public override long EcmClientMaskFilterId { get; set; }
    }
}
