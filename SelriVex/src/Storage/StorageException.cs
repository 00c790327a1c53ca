/*
 * Storage error that carries the entry it concerns and that entry's table. The constructor reads
 * entry.StorageTable, so a non-null entry is required.
 */
using SelriVex.Tools;

namespace SelriVex.Storage
{
	public class StorageException : PrinozaException
	{
		Entry _entry;
		Table _storageTable;

		public Entry Entry
		{
			set
			{
				this._entry = value;
			}
		}

		public Table Table
		{
			set
			{
				this._storageTable = value;
			}
		}

		public StorageException(string msg, Entry entry) : base(msg)
		{
			Entry = entry;
			Table = entry.StorageTable;
		}
	}
}
