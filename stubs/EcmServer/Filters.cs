// Stand-in for the ECM server: evaluates the client's filter groups (EcmClientFilterGroup with
// type AND/OR, filters {fieldId, compareType, value1, value2}, nested groups and fulltext) on the
// stored entries, and compares field values by field type for filters and sorting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace EcmServerStub
{
	internal static class Filters
	{
		/// <summary>True when the entry passes the group; no group, or one without usable terms, passes everything.</summary>
		public static bool Matches(ServerDefinition def, ServerElement el, XElement group)
		{
			return group == null || (EvalGroup(def, el, group) ?? true);
		}

		/// <summary>Null when the group has no usable term (like the client's offline SQL, which leaves such groups out).</summary>
		private static bool? EvalGroup(ServerDefinition def, ServerElement el, XElement group)
		{
			bool isOr = string.Equals(group.Text("type")?.Trim(), "OR", StringComparison.OrdinalIgnoreCase);
			var terms = new List<bool>();
			foreach (var filter in group.Children("filters"))
			{
				bool? r = EvalFilter(def, el, filter);
				if (r.HasValue) terms.Add(r.Value);
			}
			foreach (var sub in group.Children("groups"))
			{
				bool? r = EvalGroup(def, el, sub);
				if (r.HasValue) terms.Add(r.Value);
			}
			string fulltext = group.Text("fulltext");
			if (!string.IsNullOrWhiteSpace(fulltext)) terms.Add(Fulltext(el, fulltext));
			if (terms.Count == 0) return null;
			return isOr ? terms.Any(t => t) : terms.All(t => t);
		}

		/// <summary>A filter on a field the definition does not have is left out (null), as the client does offline.</summary>
		private static bool? EvalFilter(ServerDefinition def, ServerElement el, XElement filter)
		{
			var field = def.Field(filter.Long("fieldId"));
			if (field == null) return null;
			string compareType = (filter.Text("compareType") ?? "EQUAL").Trim().ToUpperInvariant();
			return Compare(field, el.Value(field.RemoteId), compareType, filter.Text("value1"), filter.Text("value2"));
		}

		/// <summary>Every word of the text occurs (ignoring case) in some value of the entry.</summary>
		private static bool Fulltext(ServerElement el, string text)
		{
			return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
				.All(word => el.Values.Values.Any(v => v != null && v.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0));
		}

		/// <summary>The compare types of the client (ValueComparator, StorageUtils, EcmClientFilterGroup.IsOrCompareType).</summary>
		public static bool Compare(ServerField field, string stored, string compareType, string value1, string value2)
		{
			string text = stored ?? "";
			string v1 = value1 ?? "";
			switch (compareType)
			{
				case "ISNULL": return string.IsNullOrWhiteSpace(stored);
				case "ISNOTNULL": return !string.IsNullOrWhiteSpace(stored);
				case "LIKE":
				case "ILIKE":
				case "CONTAINS": return Like(text, v1);
				case "NOTLIKE":
				case "NOTILIKE": return !Like(text, v1);
				case "STARTSWITH": return text.StartsWith(v1, StringComparison.OrdinalIgnoreCase);
				case "NOTSTARTSWITH": return !text.StartsWith(v1, StringComparison.OrdinalIgnoreCase);
				case "ENDSWITH": return text.EndsWith(v1, StringComparison.OrdinalIgnoreCase);
				case "NOTENDSWITH": return !text.EndsWith(v1, StringComparison.OrdinalIgnoreCase);
				case "IN":
					return v1.Split(new[] { ';', ',', '|', '\n' }, StringSplitOptions.RemoveEmptyEntries)
						.Any(v => Order(field, stored, v.Trim(), false) == 0);
				case "BETWEEN":
					{
						int? low = Order(field, stored, v1, false), high = Order(field, stored, value2 ?? "", false);
						return low >= 0 && high <= 0;
					}
				case "EQUAL": return Order(field, stored, v1, false) == 0;
				case "EQUALSIGNORECASE": return Order(field, stored, v1, true) == 0;
				case "NOTEQUAL": return Order(field, stored, v1, false) is int c && c != 0;
				case "LESSTHAN": return Order(field, stored, v1, false) < 0;
				case "LESSTHANEQUALS": return Order(field, stored, v1, false) <= 0;
				case "GREATERTHAN": return Order(field, stored, v1, false) > 0;
				case "GREATERTHANEQUALS": return Order(field, stored, v1, false) >= 0;
				default:
					throw new SoapFault(SoapFault.Client, "Unknown compareType '" + compareType + "'.");
			}
		}

		/// <summary>LIKE ignores case; without wildcards (% or *) it means "contains".</summary>
		private static bool Like(string text, string pattern)
		{
			if (pattern.IndexOf('%') < 0 && pattern.IndexOf('*') < 0)
				return text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
			string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("\\*", ".*") + "$";
			return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>Compares a stored value with a filter value by field type: &lt;0, 0, &gt;0, or null when
		/// either side is not a value of that type (an empty number or date matches nothing, like NULL in SQL).</summary>
		public static int? Order(ServerField field, string stored, string value, bool ignoreCase)
		{
			switch (field.Type)
			{
				case "INTEGER":
				case "AUTOINCREMENT":
				case "DOUBLE":
				case "CURRENCY":
					{
						if (!TryNumber(stored, out double a)) return null;
						if (!TryNumber(string.IsNullOrWhiteSpace(value) ? "0" : value, out double b)) return null;
						return a.CompareTo(b);
					}
				case "DATE":
				case "DATETIME":
				case "TIME":
					{
						// DATE and TIME compare the clock time as written (a client's offset must not shift the day)
						bool asWritten = field.Type != "DATETIME";
						if (!TryDate(stored, out DateTime a, asWritten) || !TryDate(value, out DateTime b, asWritten)) return null;
						if (field.Type == "DATE") return a.Date.CompareTo(b.Date);
						if (field.Type == "TIME") return a.TimeOfDay.CompareTo(b.TimeOfDay);
						return a.CompareTo(b);
					}
				case "BOOLEAN":
					return Xml.ToBool(stored).CompareTo(Xml.ToBool(value));
				default:
					return Math.Sign(string.Compare(stored ?? "", value ?? "", ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
			}
		}

		/// <summary>Sort key comparison for orderBy: typed where possible, empty values first.</summary>
		public static int SortCompare(ServerField field, string a, string b)
		{
			bool emptyA = string.IsNullOrWhiteSpace(a), emptyB = string.IsNullOrWhiteSpace(b);
			if (emptyA || emptyB) return emptyA.CompareTo(emptyB) * -1;
			return Order(field, a, b, true) ?? string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool TryNumber(string s, out double value)
		{
			return double.TryParse(s?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		private static readonly string[] DateFormats = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yyyy HH:mm", "d.M.yyyy HH:mm", "HH:mm", "HH:mm:ss" };

		/// <summary>ISO dates (with or without offset) and the client's German forms. An offset is turned into
		/// local time, or ignored with asWritten (the date and clock time as the text has them).</summary>
		public static bool TryDate(string s, out DateTime value, bool asWritten = false)
		{
			s = s?.Trim();
			value = default;
			if (string.IsNullOrEmpty(s)) return false;
			if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value)) return true;
			if (asWritten && DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var written))
			{
				value = written.DateTime;
				return true;
			}
			return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value);
		}
	}
}
