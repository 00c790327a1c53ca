using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace SelriVex.Tools
{
    /// <summary>
    /// Text dumps of objects for diagnostics.
    /// </summary>
    public static class DebugUtils
    {
        /// <summary>
        /// One line with the type name and its public scalar properties (numbers, text, bool,
        /// enums, dates), e.g. "EcmIndexDefinition: remoteId:12; name:Orders; lastSync:null".
        /// Lists and other objects are left out, so lazily loaded children are not queried; a
        /// property whose getter throws is shown as "&lt;error&gt;". Null gives "null".
        /// </summary>
        public static string MakePropertyList(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            var type = obj.GetType();
            var parts = new List<string>();
            foreach (var prop in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!prop.CanRead || prop.GetIndexParameters().Length > 0 || !IsScalar(prop.PropertyType))
                {
                    continue;
                }
                string text;
                try
                {
                    object value = prop.GetValue(obj);
                    text = value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    text = "<error>";
                }
                parts.Add(prop.Name + ":" + text);
            }
            return type.Name + ": " + string.Join("; ", parts);
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }
    }
}
