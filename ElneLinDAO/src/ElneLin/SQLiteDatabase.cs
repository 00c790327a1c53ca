using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SelriVex;
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Storage;
using SQLite;

namespace ElneLin
{
	/// <summary>
	/// The account's local database: one SQLite file holding a table per [DaoImpl] record type and
	/// the runtime STORAGE_* tables of the index definitions. Typed queries name the abstract DAO
	/// types; SQLiteDaoProvider.DaoTypeOf maps them to the mapped SQLite classes.
	/// </summary>
	public class SQLiteDatabase : IDatabase
	{
		private SQLiteConnection connection;
		private readonly SemaphoreSlim transactionSlot = new SemaphoreSlim(1, 1);

		public string DatabasePath { get; }

		public SQLiteDatabase(string databasePath)
		{
			DatabasePath = databasePath;
		}

		private static T Access<T>(Func<T> action)
		{
			try
			{
				return action();
			}
			catch (SQLiteException e)
			{
				throw new DatabaseAccessException("Database access failed: " + e.Message, e);
			}
		}

		private TableMapping Mapping<T>() where T : EcmDao
		{
			var type = SQLiteDaoProvider.DaoTypeOf(typeof(T)) ?? throw new ArgumentException("No SQLite table for " + typeof(T).Name);
			return connection.GetMapping(type);
		}

		private static string OrderBy(string orderBy)
		{
			return string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy;
		}

		public void Open()
		{
			Access(() =>
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(DatabasePath)));
				connection = new SQLiteConnection(DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
				foreach (var type in typeof(SQLiteDatabase).Assembly.GetTypes().Where(t => t.GetCustomAttribute<DaoImpl>() != null))
				{
					connection.CreateTable(type);
				}
				return 0;
			});
		}

		public void Close()
		{
			connection?.Close();
			connection = null;
		}

		/// <summary>
		/// A null statement (an update of an entry without element id) changes nothing.
		/// </summary>
		public int Execute(string sql)
		{
			return sql == null ? 0 : Access(() => connection.Execute(sql));
		}

		/// <summary>
		/// Rows of a raw query as entries keyed by column name: integers as long, reals as double,
		/// text as string, blobs as byte[], NULL as null.
		/// </summary>
		public IEnumerable<Entry> GenericQuery(string sql, Table table = null, EcmContext context = null)
		{
			return Access(() =>
			{
				var rows = new List<Entry>();
				var stmt = SQLite3.Prepare2(connection.Handle, sql);
				try
				{
					while (SQLite3.Step(stmt) == SQLite3.Result.Row)
					{
						var entry = table != null ? new Entry(table, false) : new Entry(context, false);
						for (int i = 0; i < SQLite3.ColumnCount(stmt); i++)
						{
							object value;
							switch (SQLite3.ColumnType(stmt, i))
							{
								case SQLite3.ColType.Integer: value = SQLite3.ColumnInt64(stmt, i); break;
								case SQLite3.ColType.Float: value = SQLite3.ColumnDouble(stmt, i); break;
								case SQLite3.ColType.Text: value = SQLite3.ColumnString(stmt, i); break;
								case SQLite3.ColType.Blob: value = SQLite3.ColumnByteArray(stmt, i); break;
								default: value = null; break;
							}
							entry[SQLite3.ColumnName16(stmt, i), true] = value;
						}
						rows.Add(entry);
					}
				}
				finally
				{
					SQLite3.Finalize(stmt);
				}
				return rows;
			});
		}

		public IEnumerable<T> ExplicitQuery<T>(string query, params object[] args) where T : EcmDao, new()
		{
			return Access(() => connection.Query<T>(query, args));
		}

		public IEnumerable<T> Query<T>(string query, object[] args) where T : EcmDao
		{
			return Access(() => connection.Query(Mapping<T>(), query, args).Cast<T>().ToList());
		}

		public T QueryById<T>(long id) where T : EcmDao
		{
			return QueryBy<T>("id", id).FirstOrDefault();
		}

		public IEnumerable<T> QueryBy<T>(string field, object arg, string orderBy = null) where T : EcmDao
		{
			return QueryBy<T>(new[] { field }, new[] { arg }, orderBy);
		}

		/// <summary>
		/// Column names are compared by SQLite without regard to case; a null value matches NULL.
		/// </summary>
		public IEnumerable<T> QueryBy<T>(string[] fields, object[] args, string orderBy = null) where T : EcmDao
		{
			var where = fields.Select((f, i) => "\"" + f + "\"" + (args[i] == null ? " IS NULL" : " = ?"));
			var sql = "SELECT * FROM \"" + Mapping<T>().TableName + "\" WHERE " + string.Join(" AND ", where) + OrderBy(orderBy);
			return Query<T>(sql, args.Where(a => a != null).ToArray());
		}

		public IEnumerable<T> QueryAll<T>(string orderBy = null) where T : EcmDao
		{
			return Query<T>("SELECT * FROM \"" + Mapping<T>().TableName + "\"" + OrderBy(orderBy), new object[0]);
		}

		public int CountAll<T>() where T : EcmDao
		{
			return Access(() => connection.ExecuteScalar<int>("SELECT COUNT(*) FROM \"" + Mapping<T>().TableName + "\""));
		}

		/// <summary>
		/// Sets the record's new id; a record that has an id already is written again under it.
		/// </summary>
		public void Insert(EcmDao obj)
		{
			Access(() => obj.id == 0 ? connection.Insert(obj) : connection.InsertOrReplace(obj));
		}

		public void Update(EcmDao obj)
		{
			Access(() => connection.Update(obj));
		}

		public void Delete(EcmDao obj)
		{
			Access(() => connection.Delete(obj));
		}

		public void DeleteAll<T>() where T : EcmDao
		{
			Access(() => connection.DeleteAll(Mapping<T>()));
		}

		public bool IsInTransaction => connection != null && connection.IsInTransaction;

		/// <summary>
		/// Waits until no other transaction runs, then begins one.
		/// </summary>
		public async Task BeginTransactionAsync(CancellationToken? cancellationToken = null)
		{
			await transactionSlot.WaitAsync(cancellationToken ?? CancellationToken.None);
			try
			{
				Access(() => { connection.BeginTransaction(); return 0; });
			}
			catch
			{
				transactionSlot.Release();
				throw;
			}
		}

		public void Commit()
		{
			try
			{
				Access(() => { connection.Commit(); return 0; });
			}
			finally
			{
				transactionSlot.Release();
			}
		}

		public void CancelTransaction()
		{
			try
			{
				Access(() => { connection.Rollback(); return 0; });
			}
			finally
			{
				transactionSlot.Release();
			}
		}

		public void DeleteDatabase()
		{
			Close();
			File.Delete(DatabasePath);
		}
	}
}
