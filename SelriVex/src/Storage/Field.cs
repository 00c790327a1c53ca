using SelriVex.Control;
using SelriVex.DAO;

namespace SelriVex.Storage
{
	/// <summary>
	/// Describes one storage column: its name, data type, length, decimal places and flags such as
	/// system or multi-value. When built from a field definition every property is copied; when
	/// built from a name only, length 255 and 2 decimal places apply.
	/// </summary>
	public class Field
	{
		private bool _IsPrimaryKey;

		public string Name { get; set; }

		public DataType FieldType { get; set; }

		public bool IsPrimaryKey
		{
			set
			{
				this._IsPrimaryKey = value;
			}
		}

		public bool IsSystemField { get; set; }

		public int Length { get; set; } = 255;

		public int DecimalPlaces { get; set; } = 2;

		public bool IsMulti { get; set; }

		public Field(string FieldName)
		{
			this.Name = FieldName;
		}

		public Field(EcmFieldDefinition field)
		{
			Name = field.name;
			FieldType = field.DataType;
			IsPrimaryKey = field.isPrimaryKey;
			IsSystemField = field.isSystemField;
			Length = field.length;
			DecimalPlaces = field.decimalPlaces;
			IsMulti = field.isMulti;
		}

		public override string ToString()
		{
			return $"StField: {Name} ({FieldType})";
		}
	}
}
