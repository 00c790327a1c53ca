/*
 * Lists the fields in which two entries differ, each with raw and display values from both sides.
 * The two-entry constructor walks the base entry's table fields, reads both entries through their
 * tracking indexers (so pending changes count), and compares with Entry.EqualInValue. The
 * single-entry constructor starts empty so callers such as Entry.MakeTemporaryDiff can fill it.
 * FileDiff is not computed here and affects AnyDiff only when set by a caller.
 */
using SelriVex.Control;
using System.Collections.Generic;
using System.Linq;

namespace SelriVex.Storage
{
	public class EntryDiff
	{
		public List<FieldDiff> FieldDiffs { get; } = new List<FieldDiff>();

		public EntryDiff(Entry baseEntry)
		{
			this.BaseEntry = baseEntry;
		}

		/// <summary>
		/// Fields missing from the diff entry read as null there; system fields are skipped unless
		/// requested.
		/// </summary>
		public EntryDiff(Entry baseEntry, Entry diffEntry, bool compareSysFields = false)
		{
			this.BaseEntry = baseEntry;

			if (baseEntry.StorageTable == null)
			{
				throw new System.ArgumentOutOfRangeException(paramName: nameof(baseEntry), "Base entry must provide storage table to create diff.");
			}
			foreach (var field in baseEntry.StorageTable.Fields)
			{
				if (!compareSysFields && field.IsSystemField)
				{
					continue;
				}

				var localValue = baseEntry[field.Name];
				var otherValue = diffEntry[field.Name];

				if (!Entry.EqualInValue(baseEntry.Context, localValue, otherValue, field))
				{
					FieldDiffs.Add(new FieldDiff()
					{
						FieldName = field.Name,
						LocalValue = localValue,
						LocalDisplayValue = baseEntry.GetDisplayValue(field.Name),
						OtherValue = otherValue,
						OtherDisplayValue = diffEntry.GetDisplayValue(field.Name),
					});
				}
			}
		}

		public Entry BaseEntry { get; }

		public bool AnyDiff
		{
			get
			{
				return FileDiff || FieldDiffs.Any();
			}
		}

		public bool FileDiff { get; set; } = false;

		public class FieldDiff
		{
			public string FieldName { get; set; }

			object _fieldValue = null;

			public object LocalValue
			{
				set
				{
					this._fieldValue = value;
				}
			}

			public string LocalDisplayValue { get; set; }

			public object OtherValue { get; set; }

			public string OtherDisplayValue { get; set; }
		}
	}
}
