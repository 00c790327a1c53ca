using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elnevik.Rules;
using Elnevik.UIControl.Interfaces;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;

namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// IndexMaskFieldPresenter for a field edited apart from a form's record (the editor of the
    /// multi value dialog): it keeps its own value for the field, while every other field is read
    /// from the given data, so lookups and placeholders still see the record.
    /// </summary>
    public class IndexFieldPresenter : IndexMaskFieldPresenter
    {
        public IndexFieldPresenter(IMaskField view, EcmClientMaskField maskField, IFieldDataProvider data, IndexPlaceholderContext placeholderContext, bool applyOfflineFilters)
            : base(view, maskField, new EntryHolder(new EditorData(data, maskField?.EcmField?.name)), placeholderContext, applyOfflineFilters)
        {
        }

        /// <summary>
        /// The record with the edited field replaced by the editor's own value, which starts empty.
        /// </summary>
        private class EditorData : IFieldDataProvider
        {
            private readonly IFieldDataProvider data;
            private readonly string fieldName;
            private object value;

            public EditorData(IFieldDataProvider data, string fieldName)
            {
                this.data = data ?? throw new ArgumentNullException(nameof(data));
                this.fieldName = fieldName;
            }

            private bool IsOwn(string name) => string.Equals(name, fieldName, StringComparison.InvariantCultureIgnoreCase);

            public EcmContext Context => data.Context;

            public bool OnlineData => data.OnlineData;

            public object this[string index, Entry.FieldChangedFlag changedFlag = Entry.FieldChangedFlag.Unknown, string info = ""]
            {
                get => IsOwn(index) ? value : data[index, changedFlag, info];
                set
                {
                    // Only the edited field is written; the record itself stays untouched.
                    if (IsOwn(index))
                    {
                        this.value = value;
                    }
                }
            }

            public DataType? GetDataType(string name) => data.GetDataType(name);

            public string GetDisplayValue(EcmFieldDefinition ecmField, bool initialValue = false)
            {
                return GetDisplayValue(ecmField?.name, initialValue, ecmField);
            }

            public string GetDisplayValue(string index, bool initialValue = false, EcmFieldDefinition ecmField = null)
            {
                if (IsOwn(index))
                {
                    return value?.ToString() ?? "";
                }
                return data.GetDisplayValue(index, initialValue, ecmField);
            }

            public bool FieldExists(string name) => IsOwn(name) || data.FieldExists(name);

            public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
            {
                return data.Where(p => !IsOwn(p.Key))
                    .Append(new KeyValuePair<string, object>(fieldName, value))
                    .GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
