/*
 * Evaluates rule conditions. Compare upper-cases an operator name and dispatches on the field's
 * DataType to a comparer that coerces both values to bool, long, double, DateTime or string, then
 * switches on the operator. Unknown operators, values that cannot be converted and exceptions are
 * logged, and the result is false. SanitizeData separately coerces a raw value into the shape a
 * Field's type expects, and uses the context's value formatter to read date and time text.
 */
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using System;
using System.Text.RegularExpressions;

namespace SelriVex.Rules
{
	public class ValueComparator
	{
		public static bool Compare(object object1, object object2, string compareType, DataType fieldType)
		{
			if (compareType == null)
				return false;
			// Because of this upper-casing, "equal", "Equal" and "EQUAL" all select the same case
			// in the typed comparers.
			compareType = compareType.ToUpper();
			// A null first value under ISNULL is settled here for every type. So inside the typed
			// comparers, ISNULL and ISNOTNULL are mostly reached with a non-null object1.
			if (compareType == "ISNULL" && object1 == null)
				return true;
			if (compareType == "ISNOTNULL" && object1 == null)
				return false;
			// AUTOINCREMENT shares the integer path and CURRENCY shares the double path. Any type
			// not listed, such as STRING, compares as text.
			switch (fieldType)
			{
				case DataType.BOOLEAN: return compareBoolean(object1, object2, compareType);
				case DataType.AUTOINCREMENT:
				case DataType.INTEGER: return CompareInteger(object1, object2, compareType);
				case DataType.CURRENCY:
				case DataType.DOUBLE: return CompareDouble(object1, object2, compareType);
				case DataType.DATE: return CompareDate(object1, object2, compareType);
				case DataType.TIME: return CompareTime(object1, object2, compareType); 
				case DataType.DATETIME: return CompareDateTime(object1, object2, compareType);
				default: return CompareString(object1, object2, compareType);
			}
		}

		private static bool compareBoolean(object object1, object object2, string compareType)
		{
			try
			{
				// A null value stays false, so null EQUAL false is true.
				bool b1 = false;
				bool b2 = false;
				if (object1 != null)
				{
					if (object1 is bool)
						b1 = (bool) object1;
					else if (object1 is bool)
						b1 = (bool) object1;
					else if (object1 is string)
						b1 = ParseBoolean((string) object1);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareBoolean: erwartet Boolean, tatsächlicher Typ (object1): " + object1.GetType().Name);
						return false;
					}
				}
				if (object2 != null)
				{
					if (object2 is bool)
						b2 = (bool) object2;
					else if (object2 is bool)
						b2 = (bool) object2;
					else if (object2 is string)
						b2 = ParseBoolean((string) object2);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareBoolean: erwartet Boolean, tatsächlicher Typ (object2): " + object2.GetType().Name);
						return false;
					}
				}
				// Bools are ordered false before true, so LESSTHAN holds only for false against
				// true. Text operators such as CONTAINS or LIKE collapse to plain equality.
				switch (compareType)
				{			
					case "EQUAL":				
					case "LIKE":
					case "ILIKE":
					case "EQUALSIGNORECASE":
					case "CONTAINS":
					case "STARTSWITH":
                    case "ENDSWITH":
						return b1 == b2;
					case "NOTEQUAL":					
					case "NOTLIKE":
					case "NOTILIKE":
					case "NOTSTARTSWITH":
					case "NOTENDSWITH":
						return !(b1 == b2);
					case "LESSTHAN":
						return !b1 && b2;
					case "LESSTHANEQUALS":
						// This is b1 <= b2 in that ordering: it fails only when b1 is true and b2
						// is false.
						return b2 || !b1;
					case "GREATERTHAN":
						return b1 && !b2;
					case "GREATERTHANEQUALS":
						return b1 || !b2;

					case "ISNULL":
						return object1 == null;
					case "ISNOTNULL":
						return object1 != null;
					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Boolean " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Matching ignores case and accepts only the listed tokens, so "YES" and "1" are true
		/// while "false", "2", "" and null are all false.
		/// </summary>
		public static bool ParseBoolean(string input)
		{
			if (input == null)
				return false;
			input = input.ToLower();
			if (input == "true" || input == "1" || input == "t" || input == "on" || input == "yes" || input == "ja")
				return true;
			return false;
		}

		private static bool CompareInteger(object object1, object object2, string compareType)
		{
			try
			{
				// Null or empty values count as 0. A value that cannot be read as a long makes
				// every operator false, NOTEQUAL included.
				if (!TryCastInteger(object1, out long i1))
					return false;
				if (!TryCastInteger(object2, out long i2))
					return false;
				switch (compareType)
				{
					case "EQUAL":
					case "LIKE":
					case "ILIKE":
					case "EQUALSIGNORECASE":
						return i1 == i2;

					case "NOTEQUAL":
					case "NOTLIKE":
					case "NOTILIKE":
						return !(i1 == i2);

					case "LESSTHAN":
						return i1 < i2;

					case "LESSTHANEQUALS":
						return i1 <= i2;

					case "GREATERTHAN":
						return i1 > i2;

					case "GREATERTHANEQUALS":
						return i1 >= i2;

					// For integers, "null" means zero: 0, "0" and "" all satisfy ISNULL.
					case "ISNULL":
						return i1 == 0;
					case "ISNOTNULL":
						return i1 != 0;

					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Integer " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.RULE, "Fehler beim Vergleich", e);
				return false;
			}
		}

		private static bool CompareDouble(object object1, object object2, string compareType)
		{
			try
			{
				if (!TryCastDouble(object1, out double d1))
					return false;
				if (!TryCastDouble(object2, out double d2))
					return false;
				switch (compareType)
				{
					case "EQUAL":
					case "LIKE":
					case "ILIKE":
					case "EQUALSIGNORECASE":
						return d1 == d2;

					case "NOTEQUAL":
					case "NOTLIKE":
					case "NOTILIKE":
						return !(d1 == d2);

					case "LESSTHAN":
						return d1 < d2;

					case "LESSTHANEQUALS":
						return d1 <= d2;

					case "GREATERTHAN":
						return d1 > d2;

					case "GREATERTHANEQUALS":
						return d1 >= d2;

					// As with integers, a zero value counts as null here.
					case "ISNULL":
						return d1 == 0;
					case "ISNOTNULL":
						return d1 != 0;

					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Double " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.RULE, "Fehler beim Vergleich von Double " + object1 + " und " + object2, e);
				return false;
			}
		}

		private static bool CompareDateTime(object object1, object object2, string compareType)
		{
			// The zero-tick DateTime stands in for a null value. When DateTime.TryParse fails it
			// also leaves its default, which is the same value, so unreadable text silently
			// compares like null.
			DateTime dt1 = new DateTime(0);
			DateTime dt2 = new DateTime(0);
			try
			{
				if (object1 != null)
				{
					if (object1 is DateTime)
						dt1 = (DateTime) object1;
					else if (object1 is string)
						DateTime.TryParse((string) object1, out dt1);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareDateTime: erwartet Date, tatsächlicher Typ (object1): " + object1.GetType().Name);
						return false;
					}
				}
				if (object2 != null)
				{
					if (object2 is DateTime)
						dt2 = (DateTime) object2;
					else if (object2 is string)
						DateTime.TryParse((string) object2, out dt2);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareDateTime: erwartet Date, tatsächlicher Typ (object2): " + object2.GetType().Name);
						return false;
					}
				}
				int result = 0;
				// Compares the full date and time down to the tick.
				result = dt1.CompareTo(dt2);
				switch (compareType)
				{
					case "EQUAL":
					case "LIKE":
					case "ILIKE":
					case "EQUALSIGNORECASE":
						return result == 0;

					case "NOTEQUAL":
					case "NOTLIKE":
					case "NOTILIKE":
						return result != 0;

					case "LESSTHAN":
						return result < 0;

					case "LESSTHANEQUALS":
						return result <= 0;

					case "GREATERTHAN":
						return result > 0;

					case "GREATERTHANEQUALS":
						return result >= 0;

					case "ISNULL":
						// ISNULL looks at the raw value's text, not the parsed result, so a
						// non-empty string that could not be parsed still counts as not null.
						return object1 == null || object1.ToString().Length == 0;
					case "ISNOTNULL":
						return object1 != null && object1.ToString().Length > 0;

					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Date/Time/DateTime " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.RULE, "Fehler beim Vergleich von Date/Time/DateTime " + object1 + " und " + object2, e);
				return false;
			}
		}

		private static bool CompareDate(object object1, object object2, string compareType)
		{
			DateTime dt1 = new DateTime(0);
			DateTime dt2 = new DateTime(0);
			try
			{
				if (object1 != null)
				{
					if (object1 is DateTime)
						dt1 = (DateTime) object1;
					else if (object1 is string)
						DateTime.TryParse((string) object1, out dt1);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareDateTime: erwartet Date, tatsächlicher Typ (object1): " + object1.GetType().Name);
						return false;
					}
				}
				if (object2 != null)
				{
					if (object2 is DateTime)
						dt2 = (DateTime) object2;
					else if (object2 is string)
						DateTime.TryParse((string) object2, out dt2);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareDateTime: erwartet Date, tatsächlicher Typ (object2): " + object2.GetType().Name);
						return false;
					}
				}
				int result = 0;
				// Only the calendar day is compared: 08:00 and 17:00 on the same day are EQUAL.
				result = dt1.Date.CompareTo(dt2.Date);
				switch (compareType)
				{
					case "EQUAL":
					case "LIKE":
					case "ILIKE":
					case "EQUALSIGNORECASE":
						return result == 0;

					case "NOTEQUAL":
					case "NOTLIKE":
					case "NOTILIKE":
						return result != 0;

					case "LESSTHAN":
						return result < 0;

					case "LESSTHANEQUALS":
						return result <= 0;

					case "GREATERTHAN":
						return result > 0;

					case "GREATERTHANEQUALS":
						return result >= 0;

					case "ISNULL":
						return object1 == null || object1.ToString().Length == 0;
					case "ISNOTNULL":
						return object1 != null && object1.ToString().Length > 0;
					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Date/Time/DateTime " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.RULE, "Fehler beim Vergleich von Date/Time/DateTime " + object1 + " und " + object2, e);
				return false;
			}
		}

		private static bool CompareTime(object object1, object object2, string compareType)
		{
			DateTime dt1 = new DateTime(0);
			DateTime dt2 = new DateTime(0);
			try
			{
				if (object1 != null)
				{
					if (object1 is DateTime)
						dt1 = (DateTime) object1;
					else if (object1 is string)
						DateTime.TryParse((string) object1, out dt1);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareDateTime: erwartet Date, tatsächlicher Typ (object1): " + object1.GetType().Name);
						return false;
					}
				}
				if (object2 != null)
				{
					if (object2 is DateTime)
						dt2 = (DateTime) object2;
					else if (object2 is string)
						DateTime.TryParse((string) object2, out dt2);
					else
					{
						Log.Error(LOG_CHANNEL.RULE, "compareDateTime: erwartet Date, tatsächlicher Typ (object2): " + object2.GetType().Name);
						return false;
					}
				}
				int result = 0;
				// Only the time of day is compared and the date is ignored, so 23:00 is
				// GREATERTHAN 01:00 on any two days.
				result = dt1.TimeOfDay.CompareTo(dt2.TimeOfDay);
				switch (compareType)
				{
					case "EQUAL":
					case "LIKE":
					case "ILIKE":
					case "EQUALSIGNORECASE":
						return result == 0;

					case "NOTEQUAL":
					case "NOTLIKE":
					case "NOTILIKE":
						return result != 0;

					case "LESSTHAN":
						return result < 0;

					case "LESSTHANEQUALS":
						return result <= 0;

					case "GREATERTHAN":
						return result > 0;

					case "GREATERTHANEQUALS":
						return result >= 0;

					case "ISNULL":
						return object1 == null || object1.ToString().Length == 0;
					case "ISNOTNULL":
						return object1 != null && object1.ToString().Length > 0;

					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Date/Time/DateTime " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.RULE, "Fehler beim Vergleich von Date/Time/DateTime " + object1 + " und " + object2, e);
				return false;
			}
		}

		private static bool CompareString(object object1, object object2, string compareType)
		{
			// Null values become "". EQUAL and NOTEQUAL use ordinal, case-sensitive ==, while the
			// ordering operators use String.CompareTo, which is culture-sensitive.
			string s1 = "";
			string s2 = "";
			if (object1 != null)
				s1 = object1.ToString();
			if (object2 != null)
				s2 = object2.ToString();
			try
			{
				switch (compareType)
				{
					case "EQUAL":
						return s1 == s2;

					case "NOTEQUAL":
						return s1 != s2;

					case "EQUALSIGNORECASE":
						return s1.ToLower() == s2.ToLower();

					case "LESSTHAN":
						return s1.CompareTo(s2) < 0;

					case "LESSTHANEQUALS":
						return s1.CompareTo(s2) <= 0;

					case "GREATERTHAN":
						return s1.CompareTo(s2) > 0;

					case "GREATERTHANEQUALS":
						return s1.CompareTo(s2) >= 0;

					case "CONTAINS":
						// CONTAINS ignores case by lower-casing both sides, and an empty s2 is
						// contained in every s1.
						s1 = s1.ToLower();
						s2 = s2.ToLower();
						return s1.Contains(s2);

					// s2 is the pattern: it is escaped and wildcard-converted ('%' any text, '?' one
					// character) and matched against s1. Example: s2 "ab" becomes ".*ab.*" and
					// matches any s1 containing "ab", ignoring case.
					case "LIKE":
					case "ILIKE":
					case "NOTLIKE":
					case "NOTILIKE":
						// Regex.Escape turns '?' into "\?", so the next line replaces that escaped
						// form, while '%' passes Escape unchanged. Example: "a%b?" becomes
						// "a%b\?", then "a%b.", then "a.*b.", and is finally wrapped to
						// ".*a.*b..*".
						s2 = Regex.Escape(s2);
						s2 = s2.Replace("\\?", ".");
						s2 = s2.Replace("%", ".*");
						if (!s2.StartsWith(".*"))
							s2 = ".*" + s2;
						if (!s2.EndsWith(".*"))
							s2 = s2 + ".*";
						// NOTLIKE and NOTILIKE return the inverted match. LIKE and ILIKE behave
						// the same, because both use IgnoreCase.
						if (compareType == "LIKE" || compareType == "ILIKE")
						{
							if (Regex.IsMatch(s1, s2, RegexOptions.IgnoreCase))
								return true;
						}
						else
						{
							if (!Regex.IsMatch(s1, s2, RegexOptions.IgnoreCase))
								return true;
						}
						return false;

					// Here the roles swap: s1, escaped, is the pattern and s2 is the comma-separated
					// list searched. So IN is true when s1 is one whole item of s2, ignoring case and
					// the spaces around items; for example, s1 "b" is IN "a, b,c" but not IN "abc".
					case "IN":
					case "NOTIN":
						// An empty s1 matches an empty item, so it is IN both "" and "a,,b".
						s1 = "(^|,)\\s*" + Regex.Escape(s1) + "\\s*(,|$)";
						bool result;
						if (compareType == "IN")
							result = Regex.IsMatch(s2, s1, RegexOptions.IgnoreCase);
						else
							result = !Regex.IsMatch(s2, s1, RegexOptions.IgnoreCase);
						return result;

					// Any value whose text is empty counts as null here.
					case "ISNULL":
						return s1 == "";
					case "ISNOTNULL":
						return s1 != "";
					case "STARTSWITH":
						// These prefix and suffix tests ignore case, and an empty s2 makes
						// STARTSWITH and ENDSWITH true.
						return s1.ToLower().StartsWith(s2.ToLower());
					case "ENDSWITH":
						return s1.ToLower().EndsWith(s2.ToLower());
					case "NOTSTARTSWITH":
						return !s1.ToLower().StartsWith(s2.ToLower());
					case "NOTENDSWITH":
						return !s1.ToLower().EndsWith(s2.ToLower());

					default:
						Log.Error(LOG_CHANNEL.RULE, "Ungültiger Vergleich: Double " + object1 + " " + compareType + " " + object2);
						return false;
				}
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.RULE, "Fehler beim Vergleich von Double " + object1 + " und " + object2, e);
				return false;
			}
		}

		/// <summary>
		/// Null and empty text succeed as 0. long, short and int are unboxed directly, and anything
		/// else goes through its text and long.TryParse, so "12.5" fails. A false return makes the
		/// comparison false.
		/// </summary>
		private static bool TryCastInteger(object obj, out long value)
		{
			if (obj == null)
			{
				value = 0;
				return true;
			}
			if (obj is long l)
			{
				value = (long)obj;
				return true;
			}
			if (obj is short)
			{
				value = (short)obj;
				return true;
			}
			if (obj is int)
			{
				value = (int)obj;
				return true;
			}
			string parse = obj.ToString();
			if (string.IsNullOrEmpty(parse))
			{
				value = 0;
				return true;
			}
			if (long.TryParse(parse, out value))
				return true;
			Log.Error(LOG_CHANNEL.RULE, "castInteger: could not parse " + obj.GetType().Name + " ('" + parse + "') to long");
			value = 0;
			return false;
		}

		/// <summary>
		/// Unlike the integer path, float and decimal have no direct case: they are read from their
		/// text with double.TryParse, which follows the current culture's number format.
		/// </summary>
		private static bool TryCastDouble(object obj, out double value)
		{
			if (obj == null)
			{
				value = 0;
				return true;
			}
			if (obj is double d)
			{
				value = d;
				return true;
			}
			if (obj is short)
			{
				value = (short)obj;
				return true;
			}
			if (obj is int)
			{
				value = (int)obj;
				return true;
			}
			if (obj is long l)
			{
				value = l;
				return true;
			}
			string parse = obj.ToString();
			if (string.IsNullOrEmpty(parse))
			{
				value = 0;
				return true;
			}
			if (double.TryParse(parse, out value))
				return true;
			Log.Error(LOG_CHANNEL.RULE, "castDouble: could not parse " + obj.GetType().Name + " ('" + obj.ToString() + "') to double");
			value = 0;
			return false;
		}

		public static object SanitizeData(Context.EcmContext context, object data, Field field)
		{
			// The return type depends on the field: a string, an int or rounded double, a rounded
			// double, a DateTime, "", null, or a bool.
			if (data == null || field == null)
				return null;
			if (field.FieldType == DataType.STRING || field.FieldType == DataType.TEXT || field.FieldType == DataType.FULLTEXT || field.IsMulti)
			{
				string work = data.ToString();
				if (field.FieldType == DataType.STRING && !field.IsMulti && field.Length > 0 && work.Length > field.Length)
					return work.Substring(0, field.Length);
				return work;
			}
			else if (field.FieldType == DataType.INTEGER || field.FieldType == DataType.AUTOINCREMENT)
			{
				if (data is int)
					return data;
				int ret;
				// Integer text is returned as an int. Otherwise a double is parsed and rounded but
				// stays a double, and Math.Round(double, 0) rounds halves to even, so "2.5" gives
				// 2 and "3.5" gives 4. Text that is not a number gives 0.
				if (int.TryParse(data.ToString(), out ret))
					return ret;
				double ret2;
				if (double.TryParse(data.ToString(), out ret2))
					return Math.Round(ret2, 0);
				return 0;
			}
			else if (field.FieldType == DataType.DOUBLE || field.FieldType == DataType.CURRENCY)
			{
				double value = 0;
				if (data is float || data is double)
					value = Convert.ToDouble(data);
				else
				{
					// A leading '-' is stripped before ParseGeneric and applied again afterwards.
					// The number is used only when the second item of the parse result is empty,
					// and otherwise the value becomes 0.
					bool negative = data.ToString().StartsWith("-");
					var num = Tools.MathSolver.Number.ParseGeneric(negative ? data.ToString().Substring(1) : data.ToString());						
					if (num.HasValue && num.Value.Item2.Length == 0)					
						value = negative ? -num.Value.Item1.value : num.Value.Item1.value;					
					else
						value = 0;
				}
				// Rounding follows the field's DecimalPlaces: with 2, 3.14159 becomes 3.14.
				return Math.Round(value, field.DecimalPlaces);
			}
			else if (field.FieldType == DataType.TIME || field.FieldType == DataType.DATE || field.FieldType == DataType.DATETIME)
			{
				// Empty text yields "" rather than null, while text that no parser accepts yields
				// null at the end of this branch.
				if (String.IsNullOrEmpty(data.ToString()))
					return "";
				if (data is DateTime)
					return data;
				// TIME and DATE fields try their own parser first, and every date-like field then
				// falls back to the general date-time parse.
				if (field.FieldType == DataType.TIME && context.ValueFormatter.TryParseTime(data.ToString(), out DateTime resultTime))
					return resultTime;
				if (field.FieldType == DataType.DATE && context.ValueFormatter.TryParseDate(data.ToString(), out DateTime resultDate))
					return resultDate;
				if (context.ValueFormatter.TryParseDateTime(data.ToString(), out DateTime resultDateTime))
					return resultDateTime;
				return null;
			}
			else if (field.FieldType == DataType.BOOLEAN)
			{
				if (data is bool)
					return data;
				// Any value that is not a bool goes through its text and ToBool.
				return data.ToString().ToBool();
			}
			// Field types not handled above give null.
			return null;
		}
	}
}
