/*
 * Parses the concatenated <e> entries written by LogTag.MakeXML back into LogTag objects and
 * renders them as a self-contained HTML page. ReadTags strips the surrounding text, wraps the
 * entries in a <log> root and builds one tag per entry. ConvertToHtml lists the tags newest first
 * through TagToHtml, which shows each object's property table via DebugObjectHtml. The page uses
 * Font Awesome icons and jQuery for expandable entries and a level filter in a fixed toolbar. The
 * PrinozaLog overload first reads the log file's text.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace SelriVex.Tools.Logger
{
    public class LogReader
    {
        public static System.Collections.Generic.List<LogTag> ReadTags(string logXml)
        {
            // Keeps the text from the first "<e l=" onward; if none is found the text is left as
            // is, and a null argument throws here.
            if (!logXml.StartsWith("<e")) // Trim json header if present
            {
                int start = logXml.IndexOf("<e l=");
                if (start > -1)
                    logXml = logXml.Substring(start);
            }
            if (!logXml.EndsWith(">")) // Trim json footer if present
            {
                // Searches backwards over the whole string for the last '>' and cuts off
                // everything after it.
                int end = logXml.LastIndexOf('>', logXml.Length - 1, logXml.Length);
                if (end > -1)
                    logXml = logXml.Substring(0, end + 1);
            }
            // Every '&' becomes "AND", so escaped text such as &lt; written by MakeXML is shown
            // literally as "ANDlt;" rather than decoded; unescaped '&' in messages would otherwise
            // make LoadXml throw.
            logXml = logXml.Replace("&", "AND");


            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            // The file holds sibling <e> elements with no root, so a <log> wrapper is added; text
            // with no <e> elements gives an empty list.
            doc.LoadXml("<log>" + logXml + "</log>");

            var entries = doc.SelectNodes("log/e");
            var list = new System.Collections.Generic.List<LogTag>();
            foreach (XmlNode tag in entries)
            {
                LogTag tmp = new LogTag(tag);

                var objs = tag.SelectNodes("obj");
                // LogObjects holds a single element, the XmlNodeList of <obj> children, and
                // TagToHtml depends on this shape.
                tmp.LogObjects = new object[] { objs };

                list.Add(tmp);
            }
            return list;
        }

        public static string ConvertToHtml(string logXml)
        {
            var list = LogReader.ReadTags(logXml);

            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><head>");
            sb.Append("<link rel=\"stylesheet\" href=\"https://use.fontawesome.com/releases/v5.0.13/css/all.css\" integrity=\"sha384-DNOHZ68U8hZfKXOrtjWvjxusGo9WQnrNx2sqG0tfsghAvtVlRW3tvkXWZh58N9jp\" crossorigin=\"anonymous\">");
            sb.Append("<script src=\"https://code.jquery.com/jquery-3.3.1.min.js\" integrity=\"sha256-FgpCb/KJQlLNfOu91ta32o/NMZxltwRo8QtmkMRdAu8=\" crossorigin=\"anonymous\"></script>");

            sb.Append("<style>body{padding-bottom:30px;font-family:Arial,Helvetica,sans-serif;}.errortext .fas{color:#f33;text-shadow: 0 0 .3em #555; margin-left: 3px; margin-right: 7px;}.infotext .fas{color:#33f; text-shadow: 0 0 .3em #555; margin-left: 6px; margin-right: 10px;}.warningtext .fas{color:#ff3;text-shadow: 0 0 .3em #555; margin-left: 0px; margin-right:4px;}.infotext, .warningtext, .errortext{margin-bottom: 2px;}.infotext{padding:.3em;background-color:#ddf;box-shadow:#ddf 0 0 1em;border-color:#00f;border-style:solid;border-width:1px;}.warningtext{padding:.3em;background-color:#ffe;box-shadow:#ffd 0 0 1em;border-color:#ff2;border-style:solid;border-width:1px;}.errortext,.crashtext{padding:.3em;background-color:#fdd;box-shadow:#fdd 0 0 1em;border-color:#f00;border-style:solid;border-width:1px;}.expander{color: #555 !important; text-shadow: 0 0 0 !important; margin-left: 0px !important; margin-right: 10px !important; cursor: pointer; transition: all 250ms ease-out}.expander.disabled{color:#ccc !important; cursor: default;}.expander.open{color:#999 !important; transform: rotate(90deg)}.hidden{margin: 0.7em 1.2em 0em 1.2em; color: black !important;}.debugObject .fas{color: white !important; text-shadow: 0 0 0 !important;}.debugObject table{width: 100%; background-color: #252526; color: white !important; font-family: monospace;}.debugObject table th{text-align: left; padding: 5px;}.debugObject table td{text-align: left; padding: 5px; width: 35%;}.debugObject table td, .debugObject table th, .debugObject table{border-collapse: collapse; border: 1px solid black;}#toolbar{ border-top: 1px solid #555; position: fixed; bottom: 0px; left: 0px; width: 100%; background-color: white; padding: 5px;}</style>");
            // Each .container toggles its .hidden debug block through its expander, unless the
            // expander is disabled. The level filter shows everything for 0. For any other value
            // it hides all containers, then shows warnings for 1 or lower, errors for 2 or lower
            // and crashes for 3 or lower. So choosing ERROR (2) shows only error and crash
            // entries.
            sb.Append("<script>$(function(){$(\".container\").each(function(){var thiscontainer=$(this); thiscontainer.find(\".hidden\").hide(); $(this).find(\".expander\").on(\"click\", function(){if($(this).hasClass(\"disabled\")) return; if($(this).hasClass(\"open\")){$(this).removeClass(\"open\"); thiscontainer.find(\".hidden\").hide(250);}else{$(this).addClass(\"open\"); thiscontainer.find(\".hidden\").show(250);}});}); $(\"#loglevel\").on(\"change\",function(){var e=$(\"#loglevel\").val();0==e?$(\".container\").show():($(\".container\").hide(),e<=1&&$(\".warningtext\").show(),e<=2&&$(\".errortext\").show(),e<=3&&$(\".crashtext\").show())}); });</script>");

            sb.Append("</head><body>");
            // Walks backwards so the newest entry is rendered first.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                LogTag tag = list[i];
                sb.Append(LogReader.TagToHtml(tag));
            }
            sb.Append("<div id=\"toolbar\"><select id=\"loglevel\"><option value=\"0\">ALL</option><option value=\"1\">WARN</option><option value=\"2\">ERROR</option><option value=\"3\">CRASH</option></select></div></body></html>");
            return sb.ToString();
        }

        /// <summary>
        /// Expects a tag produced by ReadTags. For a tag without an XmlNodeList in LogObjects slot
        /// 0, the cast yields null or the index fails, and the fallback text is returned. Levels
        /// without a match keep the info class and icon.
        /// </summary>
        public static string TagToHtml(LogTag tag)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string containerclass = "infotext";
                if (tag.Level == LOG_LEVEL.WARN)
                    containerclass = "warningtext";
                if (tag.Level == LOG_LEVEL.ERROR)
                    containerclass = "errortext";
                if (tag.Level == LOG_LEVEL.CRASH)
                    containerclass = "crashtext";

                String iconclass = "info";
                if (tag.Level == LOG_LEVEL.WARN)
                    iconclass = "exclamation-triangle";
                if (tag.Level == LOG_LEVEL.ERROR)
                    iconclass = "times";
                if (tag.Level == LOG_LEVEL.CRASH)
                    iconclass = "skull-crossbones";

                // An entry with no <obj> children gets a disabled expander, which the page script
                // ignores on click.
                bool noObject = (tag.LogObjects[0] as XmlNodeList).Count == 0;

                sb.Append("<div class=\"" + containerclass + " container\">");
                sb.Append("<i class=\"expander fas fa-lg fa-caret-right");
                if (noObject)
                    sb.Append(" disabled");
                sb.Append("\"></i>");
                sb.Append("<i class=\"fas fa-" + iconclass + "\"></i> ");
                // Only hours and minutes are shown, because that is all MakeXML stores.
                sb.Append(tag.TimeString);
                sb.Append(" [");
                sb.Append(LogTag.ChannelStringHR(tag.Channel));
                sb.Append("] ");
                // The message is HTML-encoded here; any '&' in it has already become "AND" in
                // ReadTags.
                sb.Append(WebUtility.HtmlEncode(tag.Message));


                sb.Append("<div class=\"debugObject hidden\">");
                foreach (XmlNode debugObj in tag.LogObjects[0] as XmlNodeList)
                {
                    sb.Append(LogReader.DebugObjectHtml(debugObj));
                }
                sb.Append("</div>");
                sb.Append("</div>");
                return sb.ToString();
            }
            catch (Exception)
            {
                return "<i>Could not extract debug information from log file.</i>";
            }
        }

        /// <summary>
        /// Renders one &lt;obj&gt; element as a table headed by its type, with one row per
        /// &lt;p&gt; child giving name, value and type. An element whose text is "null" comes from
        /// a null object and has no t attribute, so "null" is shown as the type. A &lt;p&gt;
        /// missing its n or t attribute throws, and the whole object becomes the fallback text.
        /// </summary>
        public static string DebugObjectHtml(XmlNode debugObjectXml)
        {
            try
            {
                var fqtypeName = debugObjectXml.Attributes["t"]?.InnerText;
                if (debugObjectXml.InnerText == "null")
                    fqtypeName = "null";

                StringBuilder sb = new StringBuilder();

		sb.Append( "<table><tr><th><i class=\"fas fa-cube fa-sm\"></i> ");
                sb.Append( WebUtility.HtmlEncode(fqtypeName) );
                sb.Append( "</th></tr><tr><th>Eigenschaft</th><th>Wert</th><th>Typ</th></tr>" );
                foreach( XmlNode propertyXml in debugObjectXml.SelectNodes( "p" ) )
                {
                    sb.Append("<tr><td>");
                    sb.Append(WebUtility.HtmlEncode(propertyXml.Attributes["n"].InnerText));
                    sb.Append("</td><td>");
                    sb.Append(WebUtility.HtmlEncode(propertyXml.InnerText));
                    sb.Append("</td><td><i>");
                    sb.Append(WebUtility.HtmlEncode(propertyXml.Attributes["t"].InnerText));
                    sb.Append("</i></td></tr>");
                }
                sb.Append("</table>");

                return sb.ToString();
            }
            catch (Exception)
            {
                return "<i>Could not extract debug information from log file.</i>";
            }
        }

        /// <summary>
        /// MakeText may trim the file before reading it. A read failure yields the exception text,
        /// which is then parsed as log text.
        /// </summary>
        public static async Task<string> ConvertToHtml(PrinozaLog log)
        {
            string logText = await log.MakeText();
            return ConvertToHtml(logText);
        }
    }
}
