/*
 * A sqlite-net row class for the table "EcmClientMaskColumnDao". It stores one column's field id,
 * width, position, alignment, label and display flags, with each overridden property as a column.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientMaskColumnDao")]
    public class EcmClientMaskColumnDaoSqlite : EcmClientMaskColumnDao
    {
        /// <summary>
        /// SQLite assigns this key on insert; remoteId is stored separately.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override long remoteId { get; set; }
        public override Int64 ecmFieldId { get; set; }
        public override Int32 width { get; set; }
        public override Int32 position { get; set; }
        public override String textAlign { get; set; }
        public override String label { get; set; }
        public override Boolean wrapLine { get; set; }
        public override Boolean collapsible { get; set; }
        public override Boolean translate { get; set; }
        public override String type { get; set; }
        public override Boolean showLabel { get; set; }
        public override String unit { get; set; }
        /// <summary>
        /// The hide and visible flags are separate booleans, stored as given; this class does not
        /// combine them.
        /// </summary>
        public override Boolean hideIfEmpty { get; set; }
        public override Boolean hideIfUnique { get; set; }
        public override Boolean hideIfEmbedded { get; set; }
        public override Boolean visible { get; set; }
        /// <summary>
        /// This column is named ecmMaskId here, unlike the EcmClientMaskId of the sibling tables.
        /// No constraint is declared.
        /// </summary>
        public override Int64 ecmMaskId { get; set; }
    }
}
