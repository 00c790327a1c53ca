/*
 * Maps a mask's colour key/value entry onto rows of the SQLite table EcmClientMaskRowColorDao,
 * with one column per overridden property.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    /// <summary>
    /// Key/value colour entry of a mask.
    /// </summary>
    [DaoImpl]
    [Table("EcmClientMaskRowColorDao")]
    public class EcmClientMaskRowColorDaoSqlite : EcmClientMaskRowColorDao
    {
        public override int key { get; set; }
        public override string value { get; set; }
        public override long EcmClientMaskId { get; set; }
        /// <summary>
        /// SQLite generates id when a row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
    }
}
