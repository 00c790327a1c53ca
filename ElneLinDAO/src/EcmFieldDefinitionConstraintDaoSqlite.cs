/*
 * Saves constraints attached to a field definition in table EcmFieldDefinitionConstraintDao. The
 * owning definition is named in EcmFieldDefinitionId, and no foreign key is declared for it.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmFieldDefinitionConstraintDao))]
    public class EcmFieldDefinitionConstraintDaoSqlite : SelriVex.DAO.EcmFieldDefinitionConstraintDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override long lookupFieldId { get; set; }
        public override string chooseValue { get; set; }
        public override long compareFieldId { get; set; }
        public override string compareValue { get; set; }
        /// <summary>
        /// A plain int column; nothing here limits its range.
        /// </summary>
        public override int filterGroup { get; set; }
        public override bool filterEmpty { get; set; }
        public override long EcmFieldDefinitionId { get; set; }
    }
}
