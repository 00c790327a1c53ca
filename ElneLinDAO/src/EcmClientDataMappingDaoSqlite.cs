/*
 * A sqlite-net row class for the table "EcmClientDataMappingDao". It pairs a definitionId and
 * elementId with a foreign pair, and SQLite assigns id on insert.
 */
using System;
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    [DaoImpl]
    [Table("EcmClientDataMappingDao")]
    public class EcmClientDataMappingDaoSqlite : EcmClientDataMappingDao
    {
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        public override Int64 definitionId { get; set; }
        public override String elementId { get; set; }
        public override Int64 foreignDefinitionId { get; set; }
        public override String foreignElementId { get; set; }
    }
}
