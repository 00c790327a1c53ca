/*
 * Tracks locally created entries in table EcmLocalEntryDao by element id and index definition
 * remote id. Each row also holds the matching ids of a parent entry.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmLocalEntryDao))]
    public class EcmLocalEntryDaoSqlite : SelriVex.DAO.EcmLocalEntryDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override string elementId { get; set; }
        public override long ecmIndexDefinitionRemoteId { get; set; }
        public override string parentElementId { get; set; }
        public override long parentIndexDefinitionRemoteId { get; set; }
        /// <summary>
        /// A plain column; unlike id, SQLite does not generate it.
        /// </summary>
        public override long localAutoIncrement { get; set; }
        public override long parentAutoIncrement { get; set; }
    }
}
