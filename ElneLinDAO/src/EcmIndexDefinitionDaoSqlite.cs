/*
 * Records index definitions in table EcmIndexDefinitionDao, together with their sync state:
 * inSync, allowSync, lastSync and syncError.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmIndexDefinitionDao))]
    public class EcmIndexDefinitionDaoSqlite : SelriVex.DAO.EcmIndexDefinitionDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long defaultMaskId { get; set; }
        public override bool inSync { get; set; }
        public override string name { get; set; }
        public override long barcodeFieldId { get; set; }
        /// <summary>
        /// New instances start with sync allowed; rows loaded from the table take the stored value
        /// instead.
        /// </summary>
        public override bool allowSync { get; set; } = true;
        public override string lastSync { get; set; }
        public override bool syncError { get; set; }
    }
}
