/*
 * Logging contract with a Listen event whose LogEvent handlers get channel, level, line, optional
 * XML, duration and id. It offers trace, channel-scoped info, warn and error, crash reporting,
 * clearing, flushing and file trimming.
 */
namespace SelriVex.Tools.Logger
{
    public delegate void LogEvent(LOG_CHANNEL channel, LOG_LEVEL level, string logLine, string xml = null, long duration = -1, long id = -1);  

    public interface ILog
    {
        event LogEvent Listen;

        void Clear();

        void Trace(string message);

        void Info(LOG_CHANNEL channel, string message, params object[] debugObject);

        void Warn(LOG_CHANNEL channel, string message, params object[] debugObject);

        void Error(LOG_CHANNEL channel, string message, params object[] debugObject);

        void Crash(object exception);

        void Flush();
        void TrimFile();
    }
}
