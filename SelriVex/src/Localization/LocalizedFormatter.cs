/*
 * Turns booleans, dates, times and numbers into display text, and parses typed date and time text
 * back into DateTime. Dates and numbers are formatted with the Culture fixed at construction,
 * which is the invariant culture by default. Parsing tries several patterns in turn: TryParseDate
 * falls back to TryParseDateTime, and both use the private TryParseExact helper. Every public
 * method is virtual, so a subclass can replace a single conversion.
 */
using System;
using System.Globalization;

namespace SelriVex.Localization
{
	public class LocalizedFormatter : IValueFormatter
	{
		public CultureInfo Culture { get; }

		public LocalizedFormatter() : this(CultureInfo.InvariantCulture)
		{

		}

		public LocalizedFormatter(CultureInfo cultureInfo)
		{
			// Rejecting null here means every later format call can read Culture.DateTimeFormat
			// without a check.
			Culture = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
		}

		public virtual string FormatBool(bool value)
		{
			if (!value)
				return "No";
			return "Yes";
		}

		public virtual string FormatDate(DateTime value)
		{
			return value.ToString("d", Culture.DateTimeFormat);
		}

		public virtual string FormatTime(DateTime value)
		{
			return value.ToString("t", Culture.DateTimeFormat);
		}

		public virtual string FormatDateTime(DateTime value)
		{
			// The standard format "g" is Culture's short date followed by its short time, which
			// combines the "d" and "t" forms used above.
			return value.ToString("g", Culture.DateTimeFormat);
		}

		public virtual string FormatDouble(double value, int decimals)
		{
			// A negative decimals value means no fixed digit count, so Culture's default number
			// rendering is used.
			if (decimals < 0)
				return value.ToString(Culture);
			// This builds a custom pattern: decimals 2 gives "0.00", so 3.14159 becomes "3.14"
			// with Culture's separator, and decimals 0 gives "0", which rounds to a whole number.
			string format = "0";
			if (decimals > 0)
				format += ".";
			for (int i = 0; i < decimals; i++)
				format += "0";
			return value.ToString(format, Culture);
		}


		public virtual string FormatInt(int value)
		{
			return value.ToString();
		}

		public virtual bool TryParseDate(string value, out DateTime result)
		{
			return TryParseExact(value, "dd.MM.yyyy", out result)
				|| TryParseExact(value, "d.M.yyyy", out result) || TryParseDateTime(value, out result);
		}

		public virtual bool TryParseTime(string value, out DateTime result)
		{
			return TryParseExact(value, "HH:mm", out result);
		}

		public virtual bool TryParseDateTime(string value, out DateTime result)
		{
			// The culture-aware general parse runs first, and the exact patterns are only
			// fallbacks. The last one, "HH:mm", has no date part, so it yields that time on the
			// current date.
			return DateTime.TryParse(value, Culture.DateTimeFormat, DateTimeStyles.AssumeLocal, out result)
				|| TryParseExact(value, "dd.MM.yyyy HH:mm", out result) || TryParseExact(value, "yyyy-MM-ddTHH:mm", out result)
				|| TryParseExact(value, "d.M.yyyy HH:mm", out result) || TryParseExact(value, "d.M.yyyy", out result)
				|| TryParseExact(value, "HH:mm", out result);
		}

		/// <summary>
		/// Input longer than the format that does not parse whole is cut to the format's length. For example,
		/// "12:30:45" becomes "12:30" under "HH:mm", so trailing content is ignored. Parsing uses
		/// the current culture, not Culture.
		/// </summary>
		private static bool TryParseExact(string parse, string format, out DateTime result)
		{
			if (parse != null && parse.Length > format.Length
				&& !DateTime.TryParseExact(parse, format, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out result))
				parse = parse.Substring(0, format.Length);
			return DateTime.TryParseExact(parse, format, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal,
				out result);
		}
	}
}
