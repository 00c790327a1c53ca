/*
 * Checks the log writer and reader end to end in a throwaway temp directory. A PrinozaLog is
 * pointed at the directory through a minimal IFileHelper and writes entries on three channels. The
 * raw log.txt is then parsed back into tags and rendered to HTML. The test next inflates the file
 * past 2 MiB and opens a fresh log over it to check that it gets trimmed. The finally block
 * removes the directory whether or not the assertions pass.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using Xunit;

namespace Enterprise.Tests
{
    public class LogTests
    {
        /// <summary>
        /// Both path properties return the same directory, so either one the log asks for lands in
        /// the test folder.
        /// </summary>
        private class TempFolder : IFileHelper
        {
            public TempFolder(string path) { DocumentFilePath = path; }
            public string DatabaseFilePath => DocumentFilePath;
            public string DocumentFilePath { get; }
        }

        /// <summary>
        /// The test expects Order's single property to appear as a Number/A-7 table row attached to
        /// the error entry.
        /// </summary>
        private class Order
        {
            public string Number => "A-7";
        }

        [Fact]
        public async Task WrittenEntriesAreReadBackAndRendered()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var log = new PrinozaLog(new TempFolder(dir));
                log.Info(LOG_CHANNEL.SYNC, "sync started");
                log.Warn(LOG_CHANNEL.RULE, "rule entries stay out of the file");
                log.Error(LOG_CHANNEL.SQL, "insert failed", new Order());

                var tags = LogReader.ReadTags(File.ReadAllText(Path.Combine(dir, "log.txt")));
                // The RULE warning is expected to be absent from the file; only the INFO and ERROR
                // tags come back, in the order they were written.
                Assert.Equal(new[] { LOG_LEVEL.INFO, LOG_LEVEL.ERROR }, tags.Select(t => t.Level));
                Assert.Equal(new[] { LOG_CHANNEL.SYNC, LOG_CHANNEL.SQL }, tags.Select(t => t.Channel));
                Assert.Equal(new[] { "sync started", "insert failed" }, tags.Select(t => t.Message));

                var html = await LogReader.ConvertToHtml(log);
                Assert.Contains("errortext container", html);
                Assert.Contains("<td>Number</td><td>A-7</td>", html);
                // The HTML lists the newest entry first, so "insert failed" comes before "sync
                // started".
                Assert.True(html.IndexOf("insert failed") < html.IndexOf("sync started"));

                // A log past 2 MiB is cut back to its newest part when it is opened again.
                var file = Path.Combine(dir, "log.txt");
                var entries = File.ReadAllText(file);
                // The repeat count is 3 MiB divided by the current length; a 300-byte file is
                // appended 10485 times, adding 3,145,500 bytes.
                File.AppendAllText(file, string.Concat(Enumerable.Repeat(entries, 3 * 1024 * 1024 / entries.Length)));
                // Opening a new log over the same folder is what triggers the trim; the instance
                // itself is discarded.
                new PrinozaLog(new TempFolder(dir));
                Assert.InRange(new FileInfo(file).Length, 1, 2 * 1024 * 1024);
                // "insert failed" ends the original text and so ends every appended copy, which
                // means the newest part still holds it.
                Assert.Contains(LogReader.ReadTags(File.ReadAllText(file)), t => t.Message == "insert failed");
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
