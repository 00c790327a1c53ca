/*
 * Byte-sized codes for how a command is encrypted: none, a built-in standard key, or a private
 * key.
 */
using System.ComponentModel;

namespace SelriVex.Tools.Commands {
    public enum ENCRYPTION_MODE: byte {
        [Description("No Encryption")] PLAIN = 0x0,
        [Description("Standard BS5.0 Key (not safe)")] PRINOZA_KEY = 0x1,
        [Description("Private Key")] PRIVATE_KEY = 0x2
    }
}
