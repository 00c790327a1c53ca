/*
 * Stores key/value mapping entries in a sqlite-net table named after the base DAO type rather than
 * this class.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmClientMaskVCardMappingEntryDao))]
    public class EcmClientMaskVCardMappingEntryDaoSqlite : SelriVex.DAO.EcmClientMaskVCardMappingEntryDao
    {
        public override string key { get; set; }
        public override long value { get; set; }
        public override long EcmClientMaskActionId { get; set; }
        /// <summary>
        /// Stays 0 until the row is inserted, when sqlite-net writes the generated row id back into
        /// it.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
    }
}
