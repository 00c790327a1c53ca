/*
 * Provides a process-wide static front for logging. Every logging call goes through Current, which
 * builds one PrinozaLog from FileHelper on first use and then reuses it. FileHelper must be
 * assigned before any logging call or Listen subscription, or Current throws. Assigning it later
 * does not replace an instance that already exists.
 */
global using Logger = SelriVex.Tools.Logger;
using System;

namespace SelriVex.Tools.Logger
{
    public static class Log
    {
        public static IFileHelper FileHelper { get; set; }

        /// <summary>
        /// Subscriptions are forwarded to the current log instance, so adding a handler also
        /// creates that instance.
        /// </summary>
        public static event LogEvent Listen
        {
            add
            {
                Current.Listen += value;
            }
            remove
            {
                Current.Listen -= value;
            }
        }

        private static ILog current;
        /// <summary>
        /// Created lazily; the null check on FileHelper runs on every access, even after the
        /// instance exists.
        /// </summary>
        public static ILog Current
        {
            get
            {
                if (FileHelper == null)
                    throw new Exception("Cannot open log File. Log.FileHelper == null!");
                if (current == null)
                    current = GetInstance(FileHelper);
                return current;
            }
        }

        private static ILog GetInstance(IFileHelper helper)
        {
            return new PrinozaLog(helper);
        }



        public static void Info(LOG_CHANNEL ch, string msg, params object[] obj)
        {
            Current.Info(ch, msg, obj);
        }

        public static void Warn(LOG_CHANNEL ch, string msg, params object[] obj)
        {
            Current.Warn(ch, msg, obj);
        }

        public static void Error(LOG_CHANNEL ch, string msg, params object[] obj)
        {
            Current.Error(ch, msg, obj);
        }

        public static void Crash(Object obj)
        {
            Current.Crash(obj);
        }

        public static void Flush()
        {
            Current.Flush();
        }

        public static void Trace(string msg)
        {
            Current.Trace(msg);
        }

        public static void Clear()
        {
            Current.Clear();
        }

        public static void TrimFile()
        {
            Current.TrimFile();
        }
    }
}
