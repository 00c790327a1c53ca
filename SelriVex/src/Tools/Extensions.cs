/*
 * Extension helpers used across the application. They convert and parse strings (numbers,
 * booleans, dates, colors), format arbitrary values through an IValueFormatter, hash strings and
 * bytes to hex MD5, add collection helpers, and wrap a WaitHandle as a Task. Format is the central
 * piece: it picks an IValueFormatter method by the value's runtime type and calls itself again for
 * the entries of dictionaries and lists. The EcmContext and EcmFieldDefinition overloads only look
 * up the context's ValueFormatter and pass it on.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Localization;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace SelriVex.Tools
{
    public static class Extensions
    {

        /// <summary>
        /// Copies into a new list, so value-type elements are boxed; a null list throws when
        /// enumerated.
        /// </summary>
        public static List<object> ToObjectList<T>(this List<T> self)
        {
            List<object> l = new List<object>();

            foreach(T s in self)
            {
                object o = s;
                l.Add(o);
            }
            return l;
        }

        /// <summary>
        /// Compares with the default equality that Contains uses, so reference types match only if
        /// they override Equals; a null source throws before any comparison.
        /// </summary>
        public static bool EqualsAnyOf<T>(this T source, params T[] list)
        {
            if(source == null)
                throw new ArgumentNullException("source");

            return list.Contains(source);
        }

        /// <summary>
        /// Compares the lower-cased ToString of the source with each lower-cased entry, so
        /// 5.EqualsAnyOfCaseInsensitive("5") is true; a null entry in the list throws while being
        /// lowered.
        /// </summary>
        public static bool EqualsAnyOfCaseInsensitive<T>(this T source, params String[] list)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            string sources = source.ToString();
            list = list.Select(s => s.ToLower()).ToArray();

            return list.Contains(sources.ToLower());
        }

        /// <summary>
        /// Null, empty or blank gives false; after trimming, any case of "true", "1", "yes" or the
        /// other listed words gives true, and anything else such as "2" gives false.
        /// </summary>
        public static bool ToBool(this string self)
        {
            if (String.IsNullOrWhiteSpace(self))
                return false;

            return self.Trim().EqualsAnyOfCaseInsensitive("true", "1", "yes", "ja", "是");
        }

        /// <summary>
        /// Any unparsable input, including null, yields defaultValue (-1 unless given), so callers
        /// cannot tell a parsed -1 from a failure.
        /// </summary>
        public static long ToLong(this string self, long defaultValue = -1)
        {
            bool success = Int64.TryParse(self, out long value);
            return success ? value : defaultValue;
        }

        /// <summary>
        /// Same as ToLong but the default is 0, so "abc".ToInt() and "0".ToInt() both return 0.
        /// </summary>
        public static int ToInt(this string self, int defaultValue = 0)
        {
            bool success = Int32.TryParse(self, out int value);
            return success ? value : defaultValue;
        }


        /// <summary>
        /// Returns false with f = 0 for null, empty or unparsable text; a value holding both
        /// separators, e.g. "1,234.5", becomes "1.234.5" and fails.
        /// </summary>
        public static bool ParseNice(this string self, out float f)
        {
            f = 0;

            if (string.IsNullOrEmpty(self))
                return false;


            // "3.14" and "3,14" both read as 3.14, whatever the current culture
            self = self.Replace(",", ".");

            return float.TryParse(self, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
        }



        /// <summary>
        /// Uses the field's own context formatter and passes the field on, so DATE/TIME types and
        /// decimal places apply.
        /// </summary>
        public static string Format(this Object self, EcmFieldDefinition ecmField)
        {
            if (ecmField == null)
                throw new System.ArgumentNullException("ecmField == null");

            return Format(self, ecmField.Context.ValueFormatter, ecmField);
        }

        public static string Format(this Object self, EcmContext context)
        {
            if (context == null)
                throw new InvalidContextException("Context == null");

            return Format(self, context.ValueFormatter);
        }

        /// <summary>
        /// Picks a formatter method by runtime type: null gives "", and anything not matched falls
        /// back to ToString. A DateTime uses FormatDate or FormatTime only when the field type is
        /// DATE or TIME (any case), otherwise FormatDateTime.
        /// </summary>
        public static string Format(this Object self, IValueFormatter format, EcmFieldDefinition ecmField = null)
        {
            if (format == null)
                throw new System.ArgumentNullException("ValueFormatter");

            if (self == null)
                return "";

            if (self is System.DateTime)
            {
                if (ecmField != null && ecmField.type.ToUpper() == "DATE")
                    return format.FormatDate((System.DateTime)self);

                if (ecmField != null && ecmField.type.ToUpper() == "TIME")
                    return format.FormatTime((System.DateTime)self);


                return format.FormatDateTime((System.DateTime)self);
            }


            if(self is System.Int32)
                return format.FormatInt((System.Int32)self);

            if (self is System.Boolean)
                return format.FormatBool((System.Boolean)self);

            // All three floating and decimal types go through double; without a field the
            // decimal-place argument is -1.
            if(self is System.Single || self is System.Double || self is System.Decimal)
            {
                if (ecmField != null)
                    return format.FormatDouble(System.Convert.ToDouble(self), ecmField.decimalPlaces);

                return format.FormatDouble(System.Convert.ToDouble(self), -1);
            }

            // Entries are ordered by their formatted key, and each line shows index, key, value
            // type name (or "-") and formatted value (or "null"), e.g. "0: a (Int32) = '5'".
            if (self is Dictionary<string, Object>)
            {
                StringBuilder builder = new System.Text.StringBuilder("Dicitonary:{\n");
                int i = 0;

                var sortedEnum = ((Dictionary<string, Object>)self).OrderBy(p => Format(p.Key, format));

                foreach(var x in sortedEnum)
                    builder.Append($"{i++}: {Format(x.Key, format)} ({x.Value?.GetType().Name ?? "-"}) = '{x.Value?.Format(format) ?? "null"}'\n");

                builder.Append("}");
                return builder.ToString();
            }


            // Elements are ordered by their formatted text rather than list order, so two lists
            // with the same items in different order give the same string.
            if(self is System.Collections.IList)
            {

                int i = 0;

                StringBuilder builder = new System.Text.StringBuilder(self.GetType()?.ToString() + ":{\n");

                var sortedEnum = ((System.Collections.IList)self).Cast<Object>().ToList().OrderBy(x => Format(x, format));

                foreach(Object x in sortedEnum)
                    builder.Append($"{i++}: '{x.Format(format)}' ({x?.GetType().Name ?? "-"})\n");

                builder.Append("}");
                return builder.ToString();
            }


                return self.ToString();
        }


        /// <summary>
        /// Both context overloads read context.ValueFormatter without a null check, so a null
        /// context throws.
        /// </summary>
        public static string FormatDate(this DateTime self, EcmContext context)
        {
            return self.FormatDate(context.ValueFormatter);
        }

        public static string FormatTime(this DateTime self, EcmContext context)
        {
            return self.FormatTime(context.ValueFormatter);
        }



        public static string FormatDate(this DateTime self, IValueFormatter format)
        {
            return format.FormatDate(self);
        }

        public static string FormatTime(this DateTime self, IValueFormatter format)
        {
            return format.FormatTime(self);
        }



        public delegate string DateToString(DateTime value);


        /// <summary>
        /// Tries full date-time first, then date only, then time only, and returns the formatter
        /// matching the format that parsed, so reformatting keeps the same precision. On failure
        /// result is default(DateTime) and the function is FormatDateTime.
        /// </summary>
        public static bool TryParseAnyDateTime(this string parse, IValueFormatter format, out DateTime result, out DateToString toStringFunction)
        {
            if (format.TryParseDateTime(parse, out result))
            {
                toStringFunction = format.FormatDateTime;
                return true;
            }

            if (format.TryParseDate(parse, out result))
            {
                toStringFunction = format.FormatDate;
                return true;
            }

            if (format.TryParseTime(parse, out result))
            {
                toStringFunction = format.FormatTime;
                return true;
            }

            result = new DateTime();
            toStringFunction = format.FormatDateTime;

            return false;

        }


        public static T ConvertTo<T>(this XmlNode self, EcmContext context) where T : SOAPObject
        {
            return WebServiceRequests.ConvertTo<T>(context, self);
        }

        public static List<T> ConvertTo<T>(this XmlNodeList self, EcmContext context) where T : SOAPObject
        {
            return WebServiceRequests.ConvertTo<T>(context, self);
        }


        /// <summary>
        /// Removes only space characters from both ends; tabs and line breaks stay.
        /// </summary>
        public static string StripWhiteSpace(this string input)
        {
            while (input.StartsWith(" "))
                input = input.Substring(1);

            while (input.EndsWith(" "))
                input = input.Substring(0, input.Length - 1);

            return input;
        }

        /// <summary>
        /// Hashes the decoded bytes, not the Base64 text; empty input gives an empty string,
        /// invalid Base64 is logged and gives null, and a null input throws from the Length check.
        /// </summary>
        public static string B64MD5(this string self)
        {
            try
            {
                if (self.Length == 0)
                    return String.Empty;
                else
                    return System.Convert.FromBase64String(self).MD5();
            }
            catch(FormatException e)
            {
                Log.Error(LOG_CHANNEL.MISC, $"Fehler beim Generieren des MD5 für Base64: [{self}] : {e.TypeAndMessage()}");
                return null;
            }
        }


        /// <summary>
        /// Encodes as UTF-8 before hashing, so the same text always gives the same hash regardless
        /// of platform code page.
        /// </summary>
        public static string MD5(this string self)
        {
            return Encoding.UTF8.GetBytes(self).MD5();
        }


        /// <summary>
        /// Produces a 32-character lowercase hex string from the 16-byte digest.
        /// </summary>
        public static string MD5(this byte[] self)
        {
            MD5 md5Hash = new MD5CryptoServiceProvider();
            byte[] data = md5Hash.ComputeHash(self);

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }


        public static void ForEach<T>(this IEnumerable<T> self, Action<T> action)
        {
            foreach (T s in self)
                action(s);
        }

        /// <summary>
        /// Accepts functions whose return value is discarded, so method groups such as
        /// ICollection.Remove, which returns bool, can be passed.
        /// </summary>
        public static void ForEach<T, U>(this IEnumerable<T> self, Func<T, U> action)
        {
            foreach (T s in self)
                action(s);
        }


        public static void AddAll<T>(this ICollection<T> self, IEnumerable<T> source, bool noNull = false)
        {
            source.ForEach((e) =>
            {
                if (!noNull || e != null)
                    self.Add(e);
            });
        }


        /// <summary>
        /// Matches are first copied to a temporary list so the collection is not modified while
        /// Where is enumerating it; each collected item is then removed once, so duplicates are
        /// each removed.
        /// </summary>
        public static void RemoveAll<T>(this ICollection<T> self, Func<T, bool> action)
        {
            List<T> tempList = new List<T>();

            self.Where(action).ForEach(tempList.Add);
            tempList.ForEach(self.Remove);
        }


        /// <summary>
        /// Always returns a new List, even when the conversion is the identity.
        /// </summary>
        public static List<R> Convert<T, R>(this ICollection<T> self, Func<T, R> conversion)
        {
            List<R> result = new List<R>();
            self.Select(conversion.Invoke).ForEach(result.Add);
            return result;
        }


        /// <summary>
        /// Lets dictionary entries be unpacked, as in foreach (var (key, value) in dict).
        /// </summary>
        public static void Deconstruct<T, U>(this KeyValuePair<T, U> self, out T key, out U value)
        {
            key = self.Key;
            value = self.Value;
        }


        /// <summary>
        /// Also treats any object whose ToString returns empty as empty, e.g. an empty
        /// StringBuilder.
        /// </summary>
        public static bool IsNullOrEmpty(this object self)
        {
            return self == null || string.IsNullOrEmpty(self.ToString());
        }


        /// <summary>
        /// Gives "TypeName: message", e.g. "FormatException: Bad input"; a null exception gives "".
        /// </summary>
        public static string TypeAndMessage(this Exception e)
        {
            if(e != null)
            {
                StringBuilder builder = new StringBuilder();
                string name = e.GetType().Name;

                if (name == null || name == "")
                    name = "{unknown type}";

                builder.Append(name);

                builder.Append(": ");

                string message = e.Message;

                builder.Append(message);

                return builder.ToString();
            }

            return "";
        }


        /// <summary>
        /// If the handle is already signaled, a completed true task is returned; for an auto-reset
        /// handle this zero-timeout check consumes the signal.
        /// </summary>
        public static Task<bool> ToTask(this WaitHandle handle)
        {
            if (handle.WaitOne(0))
                return Task.FromResult(true);

            var tcs = new TaskCompletionSource<bool>();
            // Registers a single-shot wait with infinite timeout (-1); the callback receives the
            // TaskCompletionSource as state and sets the result to !timedOut.
            var threadPoolRegistration = ThreadPool.RegisterWaitForSingleObject(handle,
                (state, timedOut) => ((TaskCompletionSource<bool>)state).TrySetResult(!timedOut), tcs, 
                -1, true
                );
            // Unregistering after completion releases the thread-pool registration; passing null
            // means no handle is signaled on unregister.
            tcs.Task.ContinueWith(
                _ => threadPoolRegistration.Unregister(null), scheduler: TaskScheduler.Default
                );

            return tcs.Task;
        }


        /// <summary>
        /// An input that already is a Dictionary is returned as the same instance, not a copy;
        /// otherwise a duplicate key throws from Dictionary.Add.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> self) 
        {
            if (self is Dictionary<TKey, TValue> casted)
                return casted;

            Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
            self.ForEach(p => dict.Add(p.Key, p.Value));
            return dict;
        }


        public static Color ToColor(this string self)
        {
            return self.ToColor(Color.White);
        }

        /// <summary>
        /// Unknown names and malformed values return fallback, because every parse error below is
        /// caught.
        /// </summary>
        public static Color ToColor(this string self, Color fallback)
        {
            if (self == null)
                return fallback;

            if (self.ToLower() == "green")
                return Color.Green;
            if (self.ToLower() == "black")
                return Color.Black;
            if (self.ToLower() == "white")
                return Color.White;
            if (self.ToLower() == "red")
                return Color.Red;
            if (self.ToLower() == "blue")
                return Color.Blue;
            if (self.ToLower() == "yellow")
                return Color.Yellow;
            if (self.ToLower() == "purple")
                return Color.Purple;
            if (self.ToLower() == "brown")
                return Color.Brown;
            if (self.ToLower() == "beige")
                return Color.Beige;
            if (self.ToLower() == "gray")
                return Color.Gray;


            try
            {
                // parse rgb(77, 77, 77) strings
                int start = -1;
                // The rgba prefix is tested first; "rgba(" does not start with "rgb(", so only one
                // branch sets start.
                if (self.ToLower().StartsWith("rgba("))
                    start = 5;
                if (self.ToLower().StartsWith("rgb("))
                    start = 4;
                if (start > 0)
                {
                    if (!self.EndsWith(")"))
                        throw new Exception();

                    // Takes the text between the prefix and the closing parenthesis, e.g. "rgb(77,
                    // 77, 77)" gives "77, 77, 77" and the color (255, 77, 77, 77).
                    string[] parts = self.Substring(start, self.Length - (start + 1)).Split(',');
                    int[] values = new int[parts.Length];

                    if (parts.Length < 3)
                        throw new Exception();
                    
                    for (int i = 0; i < parts.Length; i++)
                    {
                        string x = StripWhiteSpace(parts[i]);
                        // A part containing a dot is read as a fraction of 255, e.g. "0.5" gives
                        // 127; integer parts are used as they are.
                        if (x.Contains('.'))
                            values[i] = (int)(double.Parse(x, System.Globalization.CultureInfo.InvariantCulture) * 255);
                        else
                            values[i] = int.Parse(x);

                    }

                    // A fourth value is the alpha, so "rgba(10,20,30,0.5)" gives alpha 127.
                    if (values.Length >= 4)
                        return Color.FromArgb(values[3], values[0], values[1], values[2]);

                    return Color.FromArgb(255, values[0], values[1], values[2]);

                }


                // Reads two hex digits each for red, green and blue, e.g. "#FF8000" gives (255,
                // 128, 0) with alpha 255; a ninth and later character adds alpha, so "#FF800080"
                // has alpha 128.
                if (self.StartsWith("#") && self.Length > 6)
                {
                    int a = 255;
                    int r = int.Parse(self.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                    int g = int.Parse(self.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                    int b = int.Parse(self.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);

                    if (self.Length > 8)
                        a = int.Parse(self.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);

                    return Color.FromArgb(a, r, g, b);


                }                    


            }
            catch(Exception)
            {
            }

            return fallback;
        }


    }

}
