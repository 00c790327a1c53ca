/*
 * Keeps global filter definitions in table EcmGlobalFilterDao. Each row carries two parallel sets
 * of columns, one suffixed One and one suffixed Two. Each set has a field id, filter value, label,
 * alias, search field and multiple-selection flag.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table(nameof(EcmGlobalFilterDao))]
    public class EcmGlobalFilterDaoSqlite : SelriVex.DAO.EcmGlobalFilterDao
    {
        [AutoIncrement, PrimaryKey]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override string name { get; set; }
        public override string icon { get; set; }
        public override long ecmFieldValueOneId { get; set; }
        public override string filterValueOne { get; set; }
        public override string labelValueOne { get; set; }
        public override string aliasValueOne { get; set; }
        public override long searchFieldValueOneId { get; set; }
        public override string labelSearchValueOne { get; set; }
        public override long ecmFieldValueTwoId { get; set; }
        public override string filterValueTwo { get; set; }
        public override string labelValueTwo { get; set; }
        public override string aliasValueTwo { get; set; }
        public override long searchFieldValueTwoId { get; set; }
        public override string labelSearchValueTwo { get; set; }
        /// <summary>
        /// Only the Two set has these extra filter-key and foreign-filter ids; the One set has
        /// none.
        /// </summary>
        public override long ecmFieldValueTwoFilterKeyId { get; set; }
        public override long ecmFieldValueTwoForeignFilterId { get; set; }
        /// <summary>
        /// The column name is taken from the property name, so renaming the property stops existing
        /// table data from mapping to it.
        /// </summary>
        public override bool searchbyKeyFieldOne { get; set; }
        public override bool searchbyKeyFieldTwo { get; set; }
        public override bool allowMultipleOne { get; set; }
        public override bool allowMultipleTwo { get; set; }
    }
}
