/*
 * Byte-sized command action codes with readable descriptions, covering a no-op, login, navigation
 * to a query mask or an entry, and entry creation.
 */
using System.ComponentModel;
using SelriVex.Tools;

namespace SelriVex.Tools.Commands {
    /// <summary>
    /// The byte backing makes each code fit in a single byte.
    /// </summary>
    public enum ACTION: byte {
        [Description("NO-OP")] NOOP = 0x0,
        [Description("Login (Add Context)")] ADD_CONTEXT = 0x1,
        [Description("Navigate to Query-Mask")] NAVIGATE_QUERY = 0x2,
        [Description("Navigate to Entry")] NAVIGATE_ENTRY = 0x3,
        [Description("Create new Entry")] CREATE_ENTRY = 0x4
    }
    
}
