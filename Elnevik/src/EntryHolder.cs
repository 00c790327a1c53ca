using System.Collections;
using System.Collections.Generic;
using Elnevik.Rules;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;

namespace Elnevik
{
    /// <summary>
    /// Delegate for EntryHolder.EntryChanged.
    /// </summary>
    public delegate void EntryChangedEvent();

    /// <summary>
    /// The editable record behind one form: wraps the entry's field data, shares one placeholder
    /// context among all views of the form and announces every value written through it, so views
    /// that depend on other fields (select-button lists) can refresh.
    /// Writes through [name, source] are user changes (FieldChangedFlag.User); writes through the
    /// IFieldDataProvider indexer keep the flag the writer passes (the rule engine passes Rule).
    /// </summary>
    public class EntryHolder : IFieldDataProvider
    {
        public EntryHolder(IFieldDataProvider data, EcmClientFileInfo file = null)
        {
            Data = data ?? throw new System.ArgumentNullException(nameof(data));
            IndexPlaceholderContext = new IndexPlaceholderContext(this, file);
        }

        /// <summary>
        /// Raised after any value was written through this holder, or by InvokeEntryChanged after
        /// a batch of writes that went straight to Data.
        /// </summary>
        public event EntryChangedEvent EntryChanged;

        /// <summary>
        /// The wrapped record (normally the form's SelriVex.Storage.Entry).
        /// </summary>
        public IFieldDataProvider Data { get; }

        /// <summary>
        /// Placeholders of the form's labels, filters and rules resolve against this holder.
        /// </summary>
        public IndexPlaceholderContext IndexPlaceholderContext { get; }

        public EcmContext Context => Data.Context;

        public bool OnlineData => Data.OnlineData;

        /// <summary>
        /// A user change of one field; source tags where it came from ("Multi", "ValueChanged",
        /// a presenter name).
        /// </summary>
        public object this[string name, string source]
        {
            get => Data[name, Entry.FieldChangedFlag.Unknown, ""];
            set
            {
                Data[name, Entry.FieldChangedFlag.User, source] = value;
                InvokeEntryChanged();
            }
        }

        public object this[string index, Entry.FieldChangedFlag changedFlag = Entry.FieldChangedFlag.Unknown, string info = ""]
        {
            get => Data[index, changedFlag, info];
            set
            {
                Data[index, changedFlag, info] = value;
                InvokeEntryChanged();
            }
        }

        /// <summary>
        /// Tells the views that values changed without going through this holder.
        /// </summary>
        public void InvokeEntryChanged()
        {
            EntryChanged?.Invoke();
        }

        public DataType? GetDataType(string fieldName) => Data.GetDataType(fieldName);

        public string GetDisplayValue(EcmFieldDefinition ecmField, bool initialValue = false) => Data.GetDisplayValue(ecmField, initialValue);

        public string GetDisplayValue(string index, bool initialValue = false, EcmFieldDefinition ecmField = null) => Data.GetDisplayValue(index, initialValue, ecmField);

        public bool FieldExists(string name) => Data.FieldExists(name);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => Data.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
