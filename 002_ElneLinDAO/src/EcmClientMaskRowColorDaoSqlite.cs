using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    /// <summary>
    /// Key/value colour entry of a mask. No property carries a key attribute, so SQLite-net treats
    /// id as an ordinary column.
    /// </summary>
    [DaoImpl]
    [Table("EcmClientMaskRowColorDao")]
    public class EcmClientMaskRowColorDaoSqlite : EcmClientMaskRowColorDao
    {
        public override int key { get; set; }
        public override string value { get; set; }
        public override long EcmClientMaskId { get; set; }
        public override long id { get; set; }
    }
}
