/*
 * Implements ILog on top of LogFileHandler. Each level method builds a LogTag and passes it to
 * Write, which appends the tag's XML to log.txt under the document path and notifies Listen
 * handlers. Open, run by the constructor, creates the file handler. Trace, Flush, Clear, TrimFile
 * and MakeText either delegate to that handler or only notify listeners. Exceptions inside Write
 * are swallowed, so logging never throws to its caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace SelriVex.Tools.Logger
{
    public class PrinozaLog : ILog
    {
        public event LogEvent Listen;

        private string filepath;

        private LogFileHandler fileHandler;

        private IFileHelper FileHelper { get; set; }

        public PrinozaLog(IFileHelper fileHelper)
        {
            this.FileHelper = fileHelper;
            this.Open();
        }

        public void Info(LOG_CHANNEL channel, string message, params object[] debugObject)
        {
            this.Write(new LogTag(LOG_LEVEL.INFO, channel, message, debugObject));
        }

        public void Warn(LOG_CHANNEL channel, string message, params object[] debugObject)
        {
            this.Write(new LogTag(LOG_LEVEL.WARN, channel, message, debugObject));
        }

        public void Error(LOG_CHANNEL channel, string message, params object[] debugObject)
        {
            this.Write(new LogTag(LOG_LEVEL.ERROR, channel, message, debugObject));
        }

        /// <summary>
        /// Crash entries always use the CORE channel and the message "Fatal exception", with the
        /// given object as the only debug object.
        /// </summary>
        public void Crash(Object exception)
        {
            this.Write(new LogTag(LOG_LEVEL.CRASH, LOG_CHANNEL.CORE, "Fatal exception", new object[] { exception }));
        }

        /// <summary>
        /// The lock is static, so writes from every instance in the process are serialized;
        /// listener calls also run while the lock is held.
        /// </summary>
        static Object locker = new Object();
        protected void Write(LogTag tag)
        {
            try
            {
                lock (locker)
                {
                    string renderLine = $"[{HRLevel(tag.Level)} / {HRChannel(tag.Channel)}] " + (tag.Message ?? "null");
                    // Only the first debug object is checked; if it is an Exception, its stack
                    // trace is added to the render line.
                    if (tag.LogObjects.Length > 0)
                        if (tag.LogObjects[0] is Exception logEx)
                            renderLine += " Exception :" + logEx.StackTrace;

                    this.DebugWriteLine(renderLine);
                    // RULE entries are not stored in the file, but they still reach Listen
                    // handlers.
                    if (tag.Channel != LOG_CHANNEL.RULE)
                    {
                        this.fileHandler.WriteLine(tag.MakeXML());
                    }
                    // Handlers receive the prefixed message text, not the XML, and any exception
                    // they throw is swallowed with the rest.
                    this.Listen?.Invoke(tag.Channel, tag.Level, $"[{HRLevel(tag.Level)} / {HRChannel(tag.Channel)}] " + (tag.Message ?? "null"), null, -1L, -1L);
                }
            }
            catch (Exception) { }
        }

        public void Flush()
        {
            this.fileHandler.Flush();
        }

        public static string HRLevel(LOG_LEVEL level)
        {
            if (level == LOG_LEVEL.INFO)
                return "INFO";
            if (level == LOG_LEVEL.WARN)
                return "WARN";
            if (level == LOG_LEVEL.ERROR)
                return "ERROR";
            if (level == LOG_LEVEL.CRASH)
                return "CRASH";
            return "INFO";
        }

        public static string HRChannel(LOG_CHANNEL channel)
        {
            if (channel == LOG_CHANNEL.CORE)
                return "CORE";
            if (channel == LOG_CHANNEL.UI)
                return "UI";
            if (channel == LOG_CHANNEL.SQL)
                return "SQL";
            if (channel == LOG_CHANNEL.SYNC)
                return "SYNC";
            if (channel == LOG_CHANNEL.RULE)
                return "RULE";
            if (channel == LOG_CHANNEL.WEBSERVICE)
                return "WEBSERVICE";
            return "MISC";
        }

        public void Open()
        {
            try
            {
                // With no FileHelper, no handler is created, so later writes fail inside Write's
                // try and are dropped.
                if (FileHelper != null)
                {
                    this.filepath = Path.Combine(FileHelper.DocumentFilePath, "log.txt");
                    this.fileHandler = new LogFileHandler(this.filepath);
                }
            }
            catch (Exception)
            {
                this.DebugWriteLine("Could not init FileHelper.");
                // In this fallback the file name is relative to the current working directory.
                this.fileHandler = new LogFileHandler("log.txt");
            }
        }

        public void Clear()
        {
            this.fileHandler.Clear();
        }

        public void Trace(string message)
        {
            this.DebugWriteLine("Trace: " + message);
            // Trace reaches listeners only, with the raw message and no level prefix, and is never
            // stored in the file.
            this.Listen?.Invoke(LOG_CHANNEL.MISC, LOG_LEVEL.INFO, message, null, -1L, -1L);
        }

        private async Task<string> ReadLogText()
        {
            return await this.fileHandler.GetTextAsync();
        }

        public async Task<string> MakeText()
        {
            return await this.ReadLogText();
        }

        public void TrimFile()
        {
            // Trims only if the file is larger than 2 MiB.
            this.fileHandler.TriggerTrim();
        }

        private void DebugWriteLine(string line)
        {
        }
    }
}
