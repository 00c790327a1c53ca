using System;
using System.Globalization;

namespace SelriVex.Tools
{
    /// <summary>
    /// Lenient conversion of stored field values (numbers, booleans, text) to numbers. These
    /// methods never throw: whatever cannot be read as a number gives 0.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Integral values are taken as they are, fractional ones are cut toward zero (12.7 gives
        /// 12, -12.7 gives -12) and values beyond the long range are clamped to it. Text is read
        /// like <see cref="ForceDouble"/>; true gives 1, false, null and unreadable values 0.
        /// </summary>
        public static long ForceLong(object value)
        {
            try
            {
                switch (value)
                {
                    case null:
                        return 0;
                    case long l:
                        return l;
                    case int i:
                        return i;
                    case short s:
                        return s;
                    case byte b:
                        return b;
                    case bool flag:
                        return flag ? 1 : 0;
                    case string text:
                        string trimmed = text.Trim();
                        if (long.TryParse(trimmed, NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed))
                        {
                            return parsed;
                        }
                        return TryParseDouble(trimmed, out double number) ? Clamp(number) : 0;
                    case IConvertible convertible:
                        return Clamp(convertible.ToDouble(CultureInfo.InvariantCulture));
                    default:
                        return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Numbers are converted as they are; true gives 1. Text is read with '.' as decimal
        /// separator first ("52.52"), then with ',' ("52,52"), and when both occur the last one
        /// is the decimal separator ("1,234.5" and "1.234,5" both give 1234.5); last the current
        /// culture is tried. Null and unreadable values give 0.
        /// </summary>
        public static double ForceDouble(object value)
        {
            try
            {
                switch (value)
                {
                    case null:
                        return 0;
                    case double d:
                        return d;
                    case bool flag:
                        return flag ? 1 : 0;
                    case string text:
                        return TryParseDouble(text.Trim(), out double number) ? number : 0;
                    case IConvertible convertible:
                        return convertible.ToDouble(CultureInfo.InvariantCulture);
                    default:
                        return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static bool TryParseDouble(string text, out double result)
        {
            result = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }
            int lastDot = text.LastIndexOf('.');
            int lastComma = text.LastIndexOf(',');
            string normalized = lastComma > lastDot
                ? text.Replace(".", "").Replace(',', '.')
                : text.Replace(",", "");
            if (double.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }
            return double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out result);
        }

        private static long Clamp(double value)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }
            if (value >= long.MaxValue)
            {
                return long.MaxValue;
            }
            if (value <= long.MinValue)
            {
                return long.MinValue;
            }
            return (long)value;
        }
    }
}
