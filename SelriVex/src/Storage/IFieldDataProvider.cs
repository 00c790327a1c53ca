/*
 * Defines the storage data types and a source of field data keyed by field name. The source
 * enumerates name/value pairs and reports whether its data is online. It gives each field's data
 * type, whether the field exists, and its current or initial display value.
 */
using SelriVex.Control;
using SelriVex.Context;
using System.Collections.Generic;
using System.Drawing.Imaging;
using SelriVex.Tools;

namespace SelriVex.Storage
{
    /// <summary>
    /// Explicit numbers fix each member's integer value, so reordering members does not change
    /// them.
    /// </summary>
    public enum DataType
    {
        STRING = 0,
        INTEGER = 1,
        DOUBLE = 2,
        CURRENCY = 3,
        DATE = 4,
        TIME = 5,
        DATETIME = 6,
        BOOLEAN = 7,
        TEXT = 8,
        FULLTEXT = 9,
        AUTOINCREMENT = 10,
        UNKNOWN = 11
    }

    public interface IFieldDataProvider: IEnumerable<KeyValuePair<string, object>>
    {
        EcmContext Context { get; }
        bool OnlineData { get; }
        /// <summary>
        /// Besides the field name, the indexer takes an optional change flag and info text.
        /// </summary>
        object this[string index, Entry.FieldChangedFlag changedFlag = Entry.FieldChangedFlag.Unknown, string info = ""] { get; set; }
        /// <summary>
        /// The nullable result lets a provider report no type for a name.
        /// </summary>
        DataType? GetDataType(string fieldName);
        string GetDisplayValue(EcmFieldDefinition ecmField, bool initialValue = false);
        string GetDisplayValue(string index, bool initialValue = false, EcmFieldDefinition ecmField = null);
        /// <summary>
        /// `new` hides the identical inherited generic GetEnumerator; one implementing method
        /// satisfies both.
        /// </summary>
        new IEnumerator<KeyValuePair<string, object>> GetEnumerator();
        bool FieldExists(string name);
    }
}
