/*
 * Describes one field of an index definition as a sqlite-net row in table EcmFieldDefinitionDao.
 * The row is linked to that index definition by EcmIndexDefinitionId.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmFieldDefinitionDao))]
    public class EcmFieldDefinitionDaoSqlite : SelriVex.DAO.EcmFieldDefinitionDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long lookupFieldId { get; set; }
        public override string name { get; set; }
        public override string type { get; set; }
        public override int length { get; set; }
        public override int decimalPlaces { get; set; }
        public override string currencySign { get; set; }
        public override bool isSystemField { get; set; }
        /// <summary>
        /// Only a stored flag; the table's real primary key is id, not this field.
        /// </summary>
        public override bool isPrimaryKey { get; set; }
        public override bool isHardLinked { get; set; }
        public override bool isMandatory { get; set; }
        /// <summary>
        /// Only a flag; no column in this class declares a Unique index.
        /// </summary>
        public override bool isUnique { get; set; }
        public override bool isMulti { get; set; }
        public override string multiSeparator { get; set; }
        public override bool isReadonly { get; set; }
        /// <summary>
        /// A float maps to a SQLite REAL column, and an unset bound reads back as 0.
        /// </summary>
        public override float minValue { get; set; }
        public override float maxValue { get; set; }
        public override string unit { get; set; }
        public override long EcmIndexDefinitionId { get; set; }
    }
}
