/*
 * Turns ints, doubles with a chosen number of decimals, booleans and DateTime values into display
 * strings. It parses date, time and date-time text back through bool-returning methods with out
 * results.
 */
using System;

namespace SelriVex.Localization {
    public interface IValueFormatter {
        string FormatInt(int value);
        string FormatDouble(double value, int decimals);
        string FormatBool(bool value);
        string FormatDate(DateTime value);
        string FormatTime(DateTime value);
        string FormatDateTime(DateTime value);

        bool TryParseDate(string value, out DateTime result);
        bool TryParseTime(string value, out DateTime result);
        bool TryParseDateTime(string value, out DateTime result);
    }
}
