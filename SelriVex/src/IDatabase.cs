/*
 * Abstracts a store of EcmDao records. It opens and closes the connection and runs raw SQL. It
 * queries typed records by id, by field values or in full, counts them, and inserts, updates and
 * deletes them. Work can be grouped into a transaction that is begun asynchronously and then
 * committed or cancelled.
 */
using SelriVex.Context;
using SelriVex.DAO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex
{
    public interface IDatabase
    {
        void Open();
        void Close();
        int Execute(string sql);
        IEnumerable<Storage.Entry> GenericQuery(string sql, Storage.Table table = null, EcmContext context = null);
        /// <summary>
        /// Unlike Query, requires T to have a parameterless constructor and takes its arguments as
        /// params.
        /// </summary>
        IEnumerable<T> ExplicitQuery<T>(string query, params object[] args) where T: EcmDao, new();
        IEnumerable<T> Query<T>(string query, object[] args) where T : EcmDao;
        T QueryById<T>(long id) where T : EcmDao;
        IEnumerable<T> QueryBy<T>(string field, object arg, string orderBy = null) where T : EcmDao;
        /// <summary>
        /// Overload taking several field names and arguments in place of a single field.
        /// </summary>
        IEnumerable<T> QueryBy<T>(string[] fields, object[] args, string orderBy = null) where T : EcmDao;
        IEnumerable<T> QueryAll<T>(string orderBy = null) where T : EcmDao;
        int CountAll<T>() where T : EcmDao;
        void Insert(EcmDao obj);
        void Update(EcmDao obj);
        void Delete(EcmDao obj);
        void DeleteAll<T>() where T : EcmDao;
        bool IsInTransaction { get; }
        Task BeginTransactionAsync(CancellationToken? cancellationToken = null);
        void Commit();
        void CancelTransaction();

        void DeleteDatabase();
    }
}
