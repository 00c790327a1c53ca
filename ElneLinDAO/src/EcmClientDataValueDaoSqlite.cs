/*
 * A sqlite-net row class for the table "EcmClientDataValueDao". value and displayValue are stored
 * as separate string columns.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientDataValueDao")]
    public class EcmClientDataValueDaoSqlite : EcmClientDataValueDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override Int64 ecmFieldId { get; set; }
        public override String value { get; set; }
        public override String displayValue { get; set; }
        /// <summary>
        /// A plain Int64 column with no declared constraint; it is stored as 0 when never set.
        /// </summary>
        public override Int64 EcmClientDataElementId { get; set; }
    }
}
