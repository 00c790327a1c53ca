/*
 * Persists constraints of an embedded client mask as sqlite-net rows in table
 * EcmEmbeddedClientMaskConstraintDao. Each row names its owning mask in EcmEmbeddedClientMaskId, a
 * plain long column with no declared foreign key.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmEmbeddedClientMaskConstraintDao))]
    public class EcmEmbeddedClientMaskConstraintDaoSqlite : SelriVex.DAO.EcmEmbeddedClientMaskConstraintDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        /// <summary>
        /// This is kept apart from the local id, which SQLite generates.
        /// </summary>
        public override long remoteId { get; set; }
        public override long embeddedMaskFieldId { get; set; }
        public override string compareType { get; set; }
        public override long parentMaskFieldId { get; set; }
        public override string compareValue { get; set; }
        public override int filterGroup { get; set; }
        public override bool liveUpdate { get; set; }
        public override bool filterEmpty { get; set; }
        public override long EcmEmbeddedClientMaskId { get; set; }

    }
}
