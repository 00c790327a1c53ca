/*
 * Byte-sized parameter type codes, starting at 0x1, naming the parts of a command. These are the
 * web service URL, login, password and tenant, the ids of a query mask, index mask, dashboard
 * item, index and element, and a key field name and value.
 */
using System;
using System.ComponentModel;

namespace SelriVex.Tools.Commands {
    public enum PARAMTYPE : byte {
        [Description("WebService URL")] WS_URL = 0x1,
        [Description("Login")] LOGIN  = 0x2,
        [Description("Password")] PASSWORD = 0x3,
        [Description("Tenant ID")] TENANT = 0x4,
        [Description("Query-Mask ID (remoteId)")] QUERY_MASK_ID = 0x5,
        [Description("Index-Mask ID (remoteId)")] INDEX_MASK_ID = 0x6,
        [Description("Dashboard-Item ID (remoteId)")] DASHBOARD_ITEM_ID = 0x7,
        [Description("Index ID (remoteId)")] INDEX_ID = 0x8,
        [Description("Element ID")] ELEMENT_ID = 0x9,
        /// <summary>
        /// 0xa and 0xb are 10 and 11, continuing the sequence after 0x9 with no gap.
        /// </summary>
        [Description("Key-Field Name")] KEY_FIELD = 0xa,
        [Description("Key-Field Value")] KEY_VALUE = 0xb
    }
}
