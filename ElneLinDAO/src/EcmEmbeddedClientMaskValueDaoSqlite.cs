/*
 * Keeps target field values for an embedded client mask in table EcmEmbeddedClientMaskValueDao,
 * one row per target field assignment.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmEmbeddedClientMaskValueDao))]
    public class EcmEmbeddedClientMaskValueDaoSqlite : SelriVex.DAO.EcmEmbeddedClientMaskValueDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long targetFieldId { get; set; }
        public override string targetValue { get; set; }
        /// <summary>
        /// Stored as a 0/1 integer; only the flag is kept, and no calculation happens here.
        /// </summary>
        public override bool calculateValue { get; set; }
        public override long EcmEmbeddedClientMaskId { get; set; }
    }

}
