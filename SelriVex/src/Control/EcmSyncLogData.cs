/*
 * Carries the timing and outcome of one web-service operation as SOAP-tagged properties and
 * renders them as an HTML fragment. The css constant holds a stylesheet for such log pages,
 * including the infocontainer class that each fragment uses. Fragments from several operations can
 * be appended one after another into one page body.
 */
using System.Net;
using SelriVex.Context;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmSyncLogData : SOAPObject
    {
        public EcmSyncLogData(EcmContext context) : base(context) { }

        #region DAOProperties

        /// <summary>
        /// HTML-encoded when rendered, so markup characters in the name show as text.
        /// </summary>
        [SOAP]
        public string operationName { get; set; }

        /// <summary>
        /// Rendered in milliseconds under Duration.
        /// </summary>
        [SOAP]
        public int duration { get; set; }

        /// <summary>
        /// Rendered in milliseconds under Service-Duration.
        /// </summary>
        [SOAP]
        public int serviceDuration { get; set; }

        /// <summary>
        /// Chooses which inline border colour the rendered block gets.
        /// </summary>
        [SOAP]
        public bool success { get; set; }

        /// <summary>
        /// Rendered only when non-empty, so a null or empty message produces no Error line.
        /// </summary>
        [SOAP]
        public string errorMessage { get; set; }

        /// <summary>
        /// Rendered last, after any error line.
        /// </summary>
        [SOAP]
        public int elementCount { get; set;  }

        #endregion

        /// <summary>
        /// Stylesheet for a log page. The class names it defines, such as infocontainer, success
        /// and fail, are the ones generated markup can reference.
        /// </summary>
        public const string css = @""
                                 + "#logo{display:block;margin:auto}"
                                 + "table{margin-top:.2em;border-collapse:collapse;width:100%}"
                                 + "td{padding:0}"
                                 + "th{padding:5px 15px 5px 5px;white-space:nowrap;width:1%;font-weight:400;text-align:left}"
                                 + ".timeframe{background-color:#555;display:inline-block;width:100%}"
                                 + ".timepart{position:relative;color:#fff;padding:1em 0;float:left;text-align:center}"
                                 + ".errortext .fas{color:red;text-shadow:0 0 .5em #555}"
                                 + ".infotext .fas{color:#00f;text-shadow:0 0 .5em #555}"
                                 + ".warningtext .fas{color:#ff0;text-shadow:0 0 .5em #555}"
                                 + ".infocontainer,.stepcontainer{margin:1em;padding:.5em;box-shadow:#909090 .2em .2em .5em;font-family:Arial,Helvetica,sans-serif;background-color:#2f3234;color:#ecf0f1;border-radius:10px}"
                                 + ".stepcontainer{position:relative}"
                                 + ".stepprimary{font-size:150%;margin-bottom:1em}"
                                 + ".stepsecondary{position:absolute;right:0;margin-right:1em;font-style:italic;color:#909090}"
                                 + ".fail{border:2px dashed red}"
                                 + ".success{border:1px solid #0f0}"
                                 + ".infotext{padding:.3em;background-color:#ddf;box-shadow:#ddf 0 0 1em;border-color:#00f;border-style:solid;border-width:1px}"
                                 + ".warningtext{padding:.3em;background-color:#ffd;box-shadow:#ffd 0 0 1em;border-color:#ff0;border-style:solid;border-width:1px}"
                                 + ".errortext{padding:.3em;background-color:#fdd;box-shadow:#fdd 0 0 1em;border-color:red;border-style:solid;border-width:1px}"
                                 + ".xmlcontainer{box-sizing:border-box;display:inline-block;border-style:inset;border-width:2px;margin-right:1em;padding:.3em;width:45%;max-height:40em;overflow:scroll;font-family:monospace;background-color:#f5f5dc}"
                                 + ".xmltag{color:gray}"
                                 + ".timepart{box-shadow:#dde 0 0 0;transition:box-shadow .3s ease-in-out}"
                                 + ".timepart:hover{box-shadow:#dde 0 0 5px}"
                                 + ".timepart .tooltip{box-shadow:#909090 .1em .1em .2em;opacity:0;transition:opacity .5s;width:120px;background-color:#dde;color:#000;text-align:center;border:1px solid #fff;padding:5px 0;position:absolute;z-index:1;bottom:110%;left:50%;margin-left:-60px}"
                                 + ".timepart:hover .tooltip{opacity:1}"
                                 + ".header{text-align:center;font-size:30px}";

        /// <summary>
        /// Builds one bordered block per operation, green border on success and red on failure;
        /// operationName and errorMessage are HTML-encoded before they are concatenated, so they
        /// appear as text.
        /// </summary>
        public string GenerateHTML()
        {
            // The class pulls in the container styling from css. The inline border added next
            // takes precedence over any border coming from stylesheet rules.
            string result = @"<div class=""infocontainer"" ";
            // Appends both the style attribute and the closing bracket of the opening tag, so the
            // tag is complete only after this line.
            result += success ? @"style=""border: 3px solid #73AD21"" >" : @"style=""border: 3px solid #ED2939"" >";
            result += "<br>";
            result += "Operation: " + WebUtility.HtmlEncode(operationName) + "<br>";
            result += "Duration: " + duration.ToString() + " ms <br>";
            result += "Service-Duration: " + serviceDuration.ToString() + " ms <br>";
            if (!string.IsNullOrEmpty(errorMessage))
            {
                result += "Error: " + WebUtility.HtmlEncode(errorMessage) + " <br>";
            }
            // For example, an elementCount of 3 yields Element: 3<br>.
            result += "Element: " + elementCount.ToString() + "<br>";

            // Closes the block, and the two newlines separate it from the next fragment when
            // several are joined.
            result += "</div>\n\n";
            return result;
        }
    }
}
