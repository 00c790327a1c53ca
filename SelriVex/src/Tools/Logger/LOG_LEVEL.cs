/*
 * Log severity levels, ordered from INFO at 0 up to CRASH at 3.
 */
namespace SelriVex.Tools.Logger
{
    public enum LOG_LEVEL
    {
        INFO = 0x0, WARN = 0x1, ERROR = 0x2, CRASH = 0x3
    }
}
