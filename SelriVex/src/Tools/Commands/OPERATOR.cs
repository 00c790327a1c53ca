/*
 * Byte-sized comparison operator codes with readable descriptions. They cover equality, pattern
 * and case-insensitive matching, their negations, ordering comparisons and null checks.
 */
using System.ComponentModel;

namespace SelriVex.Tools.Commands {
    public enum OPERATOR: byte {
        [Description("Equal")] EQUAL = 0x0,
        [Description("Like")] LIKE = 0x1,
        [Description("ILike")] ILIKE = 0x2,

        [Description("Equals ignore case")] EQUALSIGNORECASE = 0x3,
        [Description("Contains")] CONTAINS = 0x4,
        [Description("Starts with")] STARTSWITH = 0x5,

        [Description("Ends with")] ENDSWITH = 0x6,
        [Description("Not equal")] NOTEQUAL = 0x7,
        [Description("Not like")] NOTLIKE = 0x8,

        [Description("Not iLike")] NOTILIKE = 0x9,
        /// <summary>
        /// The literals are hexadecimal and jump from 0x9 to 0x10, so NOTSTARTSWITH is 16, not 10.
        /// Codes 10 through 15 are unassigned, and the later members continue from there, with
        /// ISNOTNULL at 0x17, which is 23.
        /// </summary>
        [Description("Not starts with")] NOTSTARTSWITH = 0x10,
        [Description("Not ends with")] NOTENDSWITH = 0x11,

        [Description("Less than")] LESSTHAN = 0x12,
        [Description("Less than equals")] LESSTHANEQUALS = 0x13,
        [Description("Greater than")] GREATERTHAN = 0x14,
        [Description("Greater than equals")] GREATERTHANEQUALS = 0x15,
        [Description("Is null")] ISNULL = 0x16,
        [Description("Is not null")] ISNOTNULL = 0x17
    }
}
