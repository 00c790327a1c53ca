using System;

namespace ElneLin
{
	/// <summary>
	/// A failure of the local store itself: the file cannot be opened, is locked, or a statement
	/// fails. Unlike StorageException it is not bound to an entry.
	/// </summary>
	public class DatabaseAccessException : Exception
	{
		public DatabaseAccessException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
