/*
 * Stores display settings for the fields of a global client filter in table
 * EcmGlobalClientFilterDisplayFieldDao: position, width, visibility and searchability.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmGlobalClientFilterDisplayFieldDao))]
    public class EcmGlobalClientFilterDisplayFieldDaoSqlite : SelriVex.DAO.EcmGlobalClientFilterDisplayFieldDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override int position { get; set; }
        public override int width { get; set; }
        public override bool visible { get; set; }
        public override bool searchable { get; set; }
        public override long ecmFieldId { get; set; }
        /// <summary>
        /// Names the owning filter; sqlite-net adds no foreign key for this column.
        /// </summary>
        public override long EcmGlobalClientFilterId { get; set; }
    }
}
