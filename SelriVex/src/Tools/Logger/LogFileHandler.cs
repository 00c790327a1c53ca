/*
 * Keeps log text in one file, appending each entry and shrinking the file once it grows past 2
 * MiB. TriggerTrim runs on construction and before every read; it checks the size and calls
 * TrimFile. TrimFile keeps about the last 1.5 MiB, starting at a line break, then deletes the file
 * and writes the kept text back. Errors while trimming are swallowed, and GetTextAsync returns an
 * exception's text instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace SelriVex.Tools.Logger
{
    class LogFileHandler
    {
        FileInfo LogFile { get; set; }

        string fileName;

        public LogFileHandler(string filename)
        {
            this.fileName = filename;
            this.TriggerTrim();
        }

        public void TriggerTrim()
        {
            // Refreshes the FileInfo so that Length reflects the current size; Clear and TrimFile
            // both use this object.
            this.LogFile = new FileInfo(fileName);
            try
            {
                if (File.Exists(LogFile.FullName) && LogFile.Length > 2 * 1024 * 1024)
                    this.TrimFile();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Opens, appends and closes the file on each call and adds no line break; the file is
        /// created if it is missing.
        /// </summary>
        public void WriteLine(string line)
        {
            using (StreamWriter w = File.AppendText(this.fileName))
            {
                w.Write(line);
            }
        }

        public void Clear()
        {
            this.LogFile.Delete();
        }

        public async Task<string> GetTextAsync()
        {
            this.TriggerTrim();
            try
            {
                return await Task.Run(() => File.ReadAllText(LogFile.FullName));
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        const long TRIM_KEEP_LENGTH = 3 * 512 * 1024;

        public void TrimFile(long length = TRIM_KEEP_LENGTH)
        {
            if (LogFile == null)
                return;
            try
            {
                // Trim last TRIM_KEEP_LENGTH.
                StringBuilder sb = new StringBuilder();

                using (FileStream fs = File.OpenRead(LogFile.FullName))
                {
                    // Example: trimming a 2,621,440-byte file to 1,572,864 bytes starts reading at
                    // offset 1,048,576.
                    long offset = LogFile.Length - length;
                    fs.Seek(offset, SeekOrigin.Begin);

                    byte[] data = new byte[256];
                    bool first = true;
                    while (true)
                    {
                        Int32 length_readin = fs.Read(data, 0, data.Length);
                        if (length_readin == 0)
                            break;

                        Int32 cut_start = 0;
                        // Only in the first chunk, bytes before the first newline (byte 10) are
                        // dropped so the kept text starts at a line boundary; the newline itself
                        // is kept. If that chunk has no newline, the whole chunk is kept.
                        if (first)
                        {
                            cut_start = 0;
                            while (cut_start < length_readin)
                            {
                                if (data[cut_start] == 10)
                                {
                                    first = false;
                                    break;
                                }
                                cut_start++;
                            }
                            if (first)
                            {
                                cut_start = 0;
                                first = false;
                            }
                        }

                        sb.Append(Encoding.UTF8.GetChars(data, cut_start, length_readin - cut_start));
                    }
                }

                this.Clear();
                this.WriteLine(sb.ToString());

            }
            catch (Exception)
            {
                // DISABLE CRASHING ON FILE TRIM! NEXT WRITE WILL DO THE TRICK!!!
                Console.WriteLine("COULD NOT TRIM LOG");
            }
        }

        /// <summary>
        /// Does nothing; WriteLine already closes, and so flushes, its writer after every call.
        /// </summary>
        internal void Flush()
        {
        }
    }
}
