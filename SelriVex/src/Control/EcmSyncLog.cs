/*
 * Holds the statistics of one synchronisation run for SOAP exchange and renders them as a
 * standalone HTML report. Callers set the counters and device details, and each item in the
 * requests list adds its own HTML fragment. GenerateHTML joins a summary block with those
 * fragments. A progress event lets observers receive a text and a percentage while the run is
 * under way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelriVex.Context;
using SelriVex.Tools;
using SelriVex.WebService;

namespace SelriVex.Control
{
    public class EcmSyncLog : SOAPObject
    {
        /// <summary>
        /// A minified stylesheet inlined into the report's style element. The infocontainer and
        /// header classes used in GenerateHTML are defined here, so renaming one means changing
        /// both places.
        /// </summary>
        public const string css =
            "#logo{display:block;margin:auto}table{margin-top:.2em;border-collapse:collapse;width:100%}td{padding:0}th{padding:5px 15px 5px 5px;white-space:nowrap;width:1%;font-weight:400;text-align:left}.timeframe{background-color:#555;display:inline-block;width:100%}.timepart{position:relative;color:#fff;padding:1em 0;float:left;text-align:center}.errortext .fas{color:red;text-shadow:0 0 .5em #555}.infotext .fas{color:#00f;text-shadow:0 0 .5em #555}.warningtext .fas{color:#ff0;text-shadow:0 0 .5em #555}.infocontainer,.stepcontainer{margin:1em;padding:.5em;box-shadow:#909090 .2em .2em .5em;font-family:Arial,Helvetica,sans-serif;background-color:#2f3234;color:#ecf0f1;border-radius:10px}.stepcontainer{position:relative}.stepprimary{font-size:150%;margin-bottom:1em}.stepsecondary{position:absolute;right:0;margin-right:1em;font-style:italic;color:#909090}.fail{border:2px dashed red}.success{border:1px solid #0f0}.infotext{padding:.3em;background-color:#ddf;box-shadow:#ddf 0 0 1em;border-color:#00f;border-style:solid;border-width:1px}.warningtext{padding:.3em;background-color:#ffd;box-shadow:#ffd 0 0 1em;border-color:#ff0;border-style:solid;border-width:1px}.errortext{padding:.3em;background-color:#fdd;box-shadow:#fdd 0 0 1em;border-color:red;border-style:solid;border-width:1px}.xmlcontainer{box-sizing:border-box;display:inline-block;border-style:inset;border-width:2px;margin-right:1em;padding:.3em;width:45%;max-height:40em;overflow:scroll;font-family:monospace;background-color:#f5f5dc}.xmltag{color:gray}.timepart{box-shadow:#dde 0 0 0;transition:box-shadow .3s ease-in-out}.timepart:hover{box-shadow:#dde 0 0 5px}.timepart .tooltip{box-shadow:#909090 .1em .1em .2em;opacity:0;transition:opacity .5s;width:120px;background-color:#dde;color:#000;text-align:center;border:1px solid #fff;padding:5px 0;position:absolute;z-index:1;bottom:110%;left:50%;margin-left:-60px}.timepart:hover .tooltip{opacity:1}.header{text-align:center;font-size:30px}";

        public EcmSyncLog(EcmContext context) : base(context)
        {
        }

        [WebServiceRequests.SOAP] public string osVersion { get; set; }

        [WebServiceRequests.SOAP] public string appVersion { get; set; }

        [WebServiceRequests.SOAP] public string deviceType { get; set; }

        [WebServiceRequests.SOAP] public string connectionType { get; set; }

        [WebServiceRequests.SOAP] public string syncTime { get; set; }

        [WebServiceRequests.SOAP] public int syncDuration { get; set; }

        [WebServiceRequests.SOAP] public int requestCount { get; set; }

        [WebServiceRequests.SOAP] public int warnCount { get; set; }

        [WebServiceRequests.SOAP] public int errorCount { get; set; }

        [WebServiceRequests.SOAP] public int successCount { get; set; }

        [WebServiceRequests.SOAP] public int elementsTotal { get; set; }

        [WebServiceRequests.SOAP] public int valuesTotal { get; set; }

        [WebServiceRequests.SOAP] public int fieldsTotal { get; set; }

        [WebServiceRequests.SOAP] public int masksTotal { get; set; }

        /// <summary>
        /// Must be set before GenerateHTML is called, because Enumerable.Aggregate throws
        /// ArgumentNullException for a null list.
        /// </summary>
        [WebServiceRequests.SOAP("requests")] public List<EcmSyncLogData> requests { get; set; }

        public string RuntimePlatform { get; private set; }

        /// <summary>
        /// Carries a progress text and a percentage as a named tuple.
        /// </summary>
        public event EventHandler<(string text, int percentage)> TaskInfoAvaible;

        public void InvokeTaskInfoText(string text, int percentage)
        {
            // With no subscribers, the null-conditional call does nothing.
            TaskInfoAvaible?.Invoke(this, (text, percentage));
        }

        /// <summary>
        /// Builds the page head with the inlined css, then a summary block of device, account and
        /// counter values taken from the properties and Context.Config. Values are inserted as they
        /// are, and syncDuration is shown with an ms suffix. Request fragments follow in list
        /// order, so two requests give summary, first fragment, then second fragment.
        /// </summary>
        public string GenerateHTML()
        {
            // The stylesheet link carries a subresource integrity hash, so a browser rejects the
            // file if its content doesn't match.
            var html = "<!DOCTYPE>\n" +
                       "<html>\n" +
                       "<head>\n" +
                       "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>\n" +
                       "<link rel=\"stylesheet\" href=\"https://use.fontawesome.com/releases/v5.0.13/css/all.css\" integrity=\"sha384-DNOHZ68U8hZfKXOrtjWvjxusGo9WQnrNx2sqG0tfsghAvtVlRW3tvkXWZh58N9jp\" crossorigin=\"anonymous\">\n" +
                       "<title>Xamarin Sync Log</title>\n" +
                       "<style>" + css + "</style>\n" +
                       "<script></script></head>\n" +
                       "<body>";
            //----startTable----//
            html += "<img id=\"logo\" src=\"https://www.vendor.example/img/logo.png\" />";
            html += "<div class=\"infocontainer\" ";
            html += "style=\"border: 3px solid #b3b3b3 \" >";
            html += "<p class=\"header\">";
            html += "Sync-Log </p><br>";
            // The platform shown here comes from the context, not from this object's
            // RuntimePlatform property.
            html += "OS/Version: " + Context.RuntimePlatform + " - " + osVersion + "<br>";
            html += "App-Version: " + appVersion + "<br>";
            html += "User: " + Context.Config.LOGIN + "<br>";
            html += "Company: " + Context.Config.COMPANY + "<br>";
            html += "Device-Type: " + deviceType + "<br>";
            html += "Connection-Type: " + connectionType + "<br>";
            html += "Synchronization time: " + syncTime + "<br>";
            html += "Synchronization duration: " + syncDuration + "ms <br>";
            html += "Requests: " + requestCount + "<br>";
            html += "Warnings: " + warnCount + "<br>";
            html += "Errors: " + errorCount + "<br>";
            html += "successful steps: " + successCount + "<br>";
            html += "Elements: " + elementsTotal + "<br>";
            html += "Values: " + valuesTotal + "<br>";
            html += "Fields: " + fieldsTotal + "<br>";
            html += "Masks: " + masksTotal + "<br>";
            // The UUID line closes the summary div, so anything appended after it falls outside
            // the box.
            html += "UUID: " + Context.Config.UUID + "</div>\n\n";
            // -------EndTable---------//
            return requests.Aggregate(html, (tmp, r) => tmp + r.GenerateHTML());
        }
    }
}
