/*
 * Holds one log entry and converts it to and from the XML form stored in the log file. The first
 * constructor takes live values and flattens the debug objects. MakeXML writes level and channel
 * as short codes, the time as HH:mm, the message, and each object's readable property values with
 * password tags masked. The XmlNode constructor reads level, channel, time and message back, with
 * ParseLevel and ParseChannel reversing LevelString and ChannelString.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace SelriVex.Tools.Logger
{
    public class LogTag
    {
        public String Message { get; set; }
        public LOG_CHANNEL Channel { get; set; }
        public LOG_LEVEL Level { get; set; }
        /// <summary>
        /// Formats Time as 24-hour hours and minutes, with no date and no seconds.
        /// </summary>
        public string TimeString { get { return Time.ToString("HH:mm"); } }

        public Object[] LogObjects;
        public DateTime Time;

        /// <summary>
        /// Expands one level of nested collections other than strings and keeps null entries.
        /// Example: { ex, new[] { 1, 2 }, "abc" } becomes { ex, 1, 2, "abc" }. A null argument
        /// returns null, which MakeXML treats as no objects.
        /// </summary>
        Object[] Flatten(System.Collections.Generic.IEnumerable<object> enumerable)
        {
            if (enumerable == null)
                return null;

            System.Collections.Generic.List<Object> list = new System.Collections.Generic.List<object>();
            foreach (Object obj in enumerable)
            {
                if (obj is System.Collections.IEnumerable enumobj && !(obj is string))
                    list.AddRange(System.Linq.Enumerable.Cast<object>(enumobj));
                else
                    list.Add(obj);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Non-greedy, so each &lt;password&gt;...&lt;/password&gt; pair in a property value is
        /// replaced separately.
        /// </summary>
        Regex passwordTagRegex = new Regex("<password>(.*?)<\\/password>");

        public LogTag(LOG_LEVEL lvl, LOG_CHANNEL ch, String message, Object[] obj)
        {
            this.Message = message;

            this.LogObjects = this.Flatten(obj);
            this.Level = lvl;
            this.Channel = ch;
            this.Time = DateTime.Now;
        }

        public LogTag(XmlNode xmlTag)
        {
            // A missing l or c attribute passes null to the parse method, which throws. An
            // unparsable t leaves Time at DateTime.MinValue, and a bare HH:mm value parses as that
            // time on the current day.
            this.Level = LogTag.ParseLevel(xmlTag.Attributes["l"]?.InnerText);
            this.Channel = LogTag.ParseChannel(xmlTag.Attributes["c"]?.InnerText);
            DateTime.TryParse(xmlTag.Attributes["t"]?.InnerText, out this.Time);
            this.Message = xmlTag.SelectSingleNode("msg")?.InnerText;
        }

        public String MakeXML()
        {
            StringBuilder sb = new StringBuilder();

            // Attribute values are not escaped; level and channel are fixed codes, and the time
            // holds only digits and a colon.
            sb.Append("<e l=\"" + LogTag.LevelString(this.Level) + "\" c=\"" + LogTag.ChannelString(this.Channel) + "\" t=\"" + this.TimeString + "\">");

            if (this.Message != null)
            {
                sb.Append("<msg>");
                // Only < and > are escaped here; '&' stays raw, and ReadTags handles that by
                // replacing every '&'.
                sb.Append(this.Message.Replace("<", "&lt;").Replace(">", "&gt;"));
                sb.Append("</msg>");
            }

            if (this.LogObjects != null)
            {
                for (int i = 0; i < this.LogObjects.Length; i++)
                {
                    Object obj = this.LogObjects[i];
                    if (obj == null)
                    {
                        // A null object is written without a t attribute, which DebugObjectHtml
                        // reads as the type "null".
                        sb.Append("<obj>null</obj>");
                        continue;
                    }
                    var objType = obj.GetType();

                    // Only the short type name is written, without its namespace.
                    sb.Append("<obj t=\"" + objType.Name + "\">");
                    var props = objType.GetProperties();
                    var filteredProps = System.Linq.Enumerable.Where(props, (p) => p.GetMethod != null);
                    foreach (var prop in filteredProps)
                    {
                        // Indexed properties and getters that throw leave the value as the text
                        // "null".
                        string propValue = "null";
                        try
                        {
                            if (prop.GetIndexParameters().Length == 0)
                            {
                                propValue = (prop.GetValue(obj) ?? "null").ToString();
                            }
                        }
                        catch (Exception)
                        { }

                        // Masking runs before escaping, so the replacement's tags end up as
                        // &lt;password&gt;. The message itself is never masked.
                        propValue = passwordTagRegex.Replace(propValue, PasswordReplaceEvaluator);

                        sb.Append("<p t=\"" + prop.PropertyType.Name + "\" n=\"" + prop.Name + "\">");
                        sb.Append(propValue.Replace("<", "&lt;").Replace(">", "&gt;"));
                        sb.Append("</p>");
                    }
                    sb.Append("</obj>");
                }
            }

            sb.Append("</e>");

            return sb.ToString();
        }

        private string PasswordReplaceEvaluator(Match match)
        {
            return "<password>### PASSWORD MASKED ###</password>";
        }

        /// <summary>
        /// Unknown levels fall back to I, so they read back as INFO.
        /// </summary>
        public static String LevelString(LOG_LEVEL level)
        {
            if (level == LOG_LEVEL.INFO)
                return "I";
            if (level == LOG_LEVEL.WARN)
                return "W";
            if (level == LOG_LEVEL.ERROR)
                return "E";
            if (level == LOG_LEVEL.CRASH)
                return "C";
            return "I";
        }
        /// <summary>
        /// Channels without a code of their own are written as m and read back as MISC.
        /// </summary>
        public static String ChannelString(LOG_CHANNEL channel)
        {
            if (channel == LOG_CHANNEL.CORE)
                return "c";
            if (channel == LOG_CHANNEL.UI)
                return "u";
            if (channel == LOG_CHANNEL.SQL)
                return "s";
            if (channel == LOG_CHANNEL.RULE)
                return "r";
            if (channel == LOG_CHANNEL.SYNC)
                return "sc";
            if (channel == LOG_CHANNEL.WEBSERVICE)
                return "w";
            return "m";
        }
        public static String ChannelStringHR(LOG_CHANNEL channel)
        {
            if (channel == LOG_CHANNEL.CORE)
                return "CORE";
            if (channel == LOG_CHANNEL.UI)
                return "UI";
            if (channel == LOG_CHANNEL.SQL)
                return "SQL";
            if (channel == LOG_CHANNEL.RULE)
                return "RULE";
            if (channel == LOG_CHANNEL.SYNC)
                return "SYNC";
            if (channel == LOG_CHANNEL.WEBSERVICE)
                return "WEBSERVICE";
            return "MISC";
        }

        public static LOG_LEVEL ParseLevel(string level)
        {
            if (level.StartsWith("I"))
                return LOG_LEVEL.INFO;
            if (level.StartsWith("W"))
                return LOG_LEVEL.WARN;
            if (level.StartsWith("E"))
                return LOG_LEVEL.ERROR;
            if (level.StartsWith("C"))
                return LOG_LEVEL.CRASH;

            return LOG_LEVEL.INFO;
        }

        public static LOG_CHANNEL ParseChannel(string channel)
        {
            if (channel.StartsWith("c"))
                return LOG_CHANNEL.CORE;
            if (channel.StartsWith("u"))
                return LOG_CHANNEL.UI;
            // "sc" must be tested before "s"; otherwise SYNC entries, coded sc, would read back as
            // SQL.
            if (channel.StartsWith("sc"))
                return LOG_CHANNEL.SYNC;
            if (channel.StartsWith("s"))
                return LOG_CHANNEL.SQL;
            if (channel.StartsWith("r"))
                return LOG_CHANNEL.RULE;
            if (channel.StartsWith("w"))
                return LOG_CHANNEL.WEBSERVICE;
            return LOG_CHANNEL.MISC;
        }
    }
}
