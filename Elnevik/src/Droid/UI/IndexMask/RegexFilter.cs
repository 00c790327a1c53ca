/*
 * An Android input filter that accepts an edit only when the text the edit would produce matches
 * the given regular expression. Otherwise it returns an empty string in place of the typed text,
 * which drops the edit.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Text;
using Java.Lang;

namespace Elnevik.Droid.UI.IndexMask
{
    public sealed class RegexFilter : Java.Lang.Object, IInputFilter
    {
        Regex regex;

        public RegexFilter(Regex filterRegex)
        {
            regex = filterRegex;
        }

        Java.Lang.ICharSequence IInputFilter.FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Null or empty source, such as a deletion, is passed through without checking the
            // pattern.
            if (source == null)
                return source;
            else if (!source.Any())
                return source;

            var input = new Func<string>(() =>
            {
                // Builds the resulting text. A selected range is replaced, an insertion before the
                // end splits dest at dend, and otherwise source is appended; for example, dest
                // "12" with "a" inserted at 1 gives "1a2".
                if (dend != dstart)
                    return new string(dest.ToArray()).Remove(dstart, dend - dstart).Insert(dstart, new string(source.ToArray()));
                else if (dend < dest.Length())
                    return new string(dest.ToArray()[..dend].Concat(source).Concat(dest.ToArray()[dend..]).ToArray());
                else
                    return new string(dest.Concat(source).ToArray());
            })();

            if (!regex.IsMatch(input))
                return new Java.Lang.String("");
            else
                return source;
        }
    }
}
