/*
 * Adds a helper to DataType that tells whether a field type holds numeric values.
 */
namespace SelriVex.Storage
{
	public static class DataTypeExtensions
	{
		public static bool IsNumber(this DataType self)
		{
			return self == DataType.INTEGER || self == DataType.DOUBLE || self == DataType.CURRENCY || self == DataType.AUTOINCREMENT;
		}
	}
}
