/*
 * Channels that log messages are grouped under, numbered 0 to 6.
 */
namespace SelriVex.Tools.Logger
{
    public enum LOG_CHANNEL
    {
        CORE = 0x0, SYNC = 0x1, UI = 0x2, SQL = 0x3, RULE = 0x4, WEBSERVICE = 0x5, MISC = 0x6
    }
}
