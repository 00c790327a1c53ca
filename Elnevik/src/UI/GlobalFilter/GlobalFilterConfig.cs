using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Control;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.UI.GlobalFilter
{
    /// <summary>
    /// A server-defined global filter (EcmGlobalFilter) as the app uses it: the user picks a value
    /// of its value field (one field, or two for GlobalFilterConfigDouble) from the entries of that
    /// field's index, and every mask whose filter fields name the value field is narrowed to it.
    /// A filter field names a value field when it is that field or a lookup of it (e.g. an order's
    /// CUSTOMER_NO whose lookup field is the customer's CUSTOMER_NO).
    /// </summary>
    public abstract class GlobalFilterConfig
    {
        public EcmGlobalFilter EcmFilter { get; }

        protected EcmContext Context => EcmFilter.Context;

        public string Icon => EcmFilter.icon;

        public string FilterLabelText => EcmFilter.name;

        protected GlobalFilterConfig(EcmGlobalFilter ecmFilter)
        {
            EcmFilter = ecmFilter ?? throw new ArgumentNullException(nameof(ecmFilter));
        }

        /// <summary>
        /// A filter with a second value field becomes a GlobalFilterConfigDouble, any other a
        /// GlobalFilterConfigSingle.
        /// </summary>
        public static GlobalFilterConfig Create(EcmGlobalFilter ecmFilter)
        {
            if (ecmFilter.ecmFieldValueTwoId > 0)
            {
                return new GlobalFilterConfigDouble(ecmFilter);
            }
            return new GlobalFilterConfigSingle(ecmFilter);
        }

        protected EcmFieldDefinition FieldById(long remoteId) => remoteId > 0 ? EcmFieldDefinition.QueryByRemoteId(Context, remoteId) : null;

        /// <summary>
        /// The offline entries of the value field's index (narrowed by filter, sorted by the search
        /// field), one choice per distinct non-empty value: Text and SearchField are the search
        /// field's display value (the value's if there is no search field), and the visible display
        /// fields other than these two give AdditionalSearchFields.
        /// </summary>
        protected Task<IEnumerable<GFChoice>> QueryChoices(EcmFieldDefinition valueField, long searchFieldId, List<EcmGlobalClientFilterDisplayField> displayFields, EcmClientFilterGroup filter)
        {
            var index = valueField?.IndexDefinition;
            if (index == null)
            {
                return Task.FromResult(Enumerable.Empty<GFChoice>());
            }

            var searchField = FieldById(searchFieldId);
            var sort = new EcmClientSort(Context) { Field = searchField ?? valueField, Ascending = true };

            var shownFields = displayFields
                .Where(d => d.visible)
                .OrderBy(d => d.position)
                .Select(d => FieldById(d.ecmFieldId))
                .Where(f => f != null && f.remoteId != valueField.remoteId && f.remoteId != searchField?.remoteId)
                .ToList();

            var choices = new List<GFChoice>();
            var seen = new HashSet<string>();
            foreach (var entry in index.QueryOffline(filter, null, 0, 0, false, sort))
            {
                var value = ValueOf(entry, valueField);
                if (string.IsNullOrEmpty(value) || !seen.Add(value))
                {
                    continue;
                }

                var search = searchField != null ? entry.GetDisplayValue(searchField) : string.Empty;
                var text = string.IsNullOrEmpty(search) ? entry.GetDisplayValue(valueField) : search;
                var additional = shownFields.Select(f => entry.GetDisplayValue(f)).Where(s => !string.IsNullOrEmpty(s));

                choices.Add(new GFChoice(value, text, search, additional));
            }

            return Task.FromResult<IEnumerable<GFChoice>>(choices);
        }

        /// <summary>
        /// The stored value of a field as filter text (invariant culture), empty when unset.
        /// </summary>
        protected static string ValueOf(Entry entry, EcmFieldDefinition field)
        {
            return Convert.ToString(entry[field.name], CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// value EQUAL on every filter field that names the value field; null when value is empty
        /// or no filter field names it.
        /// </summary>
        protected EcmClientFilterGroup FieldGroup(long valueFieldId, string value, List<EcmClientMaskFilterField> filterFields)
        {
            if (string.IsNullOrEmpty(value) || valueFieldId <= 0 || filterFields == null)
            {
                return null;
            }

            var group = new EcmClientFilterGroup(Context) { type = "AND" };
            foreach (var filterField in filterFields)
            {
                if (filterField.ecmFieldId == valueFieldId || filterField.Field?.lookupFieldId == valueFieldId)
                {
                    group.Filters.Add(new EcmClientFilter(Context)
                    {
                        fieldId = filterField.ecmFieldId,
                        compareType = "EQUAL",
                        structureFilter = false,
                        value1 = value,
                    });
                }
            }

            return group.Filters.Count > 0 ? group : null;
        }
    }

    /// <summary>
    /// A global filter with one value field.
    /// </summary>
    public class GlobalFilterConfigSingle : GlobalFilterConfig
    {
        public GlobalFilterConfigSingle(EcmGlobalFilter ecmFilter) : base(ecmFilter)
        {
        }

        public Task<IEnumerable<GFChoice>> Field1Choices()
        {
            return QueryChoices(EcmFilter.EcmFieldValueOneField, EcmFilter.searchFieldValueOneId, EcmFilter.DisplayFieldsOne, null);
        }

        /// <summary>
        /// The filter for a mask with the given filter fields; null when it does not narrow them.
        /// </summary>
        public EcmClientFilterGroup ToFilterGroup(string value, List<EcmClientMaskFilterField> filterFields)
        {
            return FieldGroup(EcmFilter.ecmFieldValueOneId, value, filterFields);
        }
    }

    /// <summary>
    /// A global filter with two value fields, where the second one's choices depend on the first:
    /// they are the entries whose filter key field (ecmFieldValueTwoFilterKeyId) equals the chosen
    /// first entry's foreign filter field (ecmFieldValueTwoForeignFilterId, the first value field
    /// when unset). For example: customer first, then one of that customer's orders.
    /// </summary>
    public class GlobalFilterConfigDouble : GlobalFilterConfig
    {
        public GlobalFilterConfigDouble(EcmGlobalFilter ecmFilter) : base(ecmFilter)
        {
        }

        public Task<IEnumerable<GFChoice>> Field1Choices()
        {
            return QueryChoices(EcmFilter.EcmFieldValueOneField, EcmFilter.searchFieldValueOneId, EcmFilter.DisplayFieldsOne, null);
        }

        /// <summary>
        /// All entries of the second index while field1Choice is empty, else those belonging to it.
        /// </summary>
        public Task<IEnumerable<GFChoice>> Field2Choices(GFChoice field1Choice)
        {
            return QueryChoices(EcmFilter.EcmFieldValueTwoField, EcmFilter.searchFieldValueTwoId, EcmFilter.DisplayFieldsTwo, DependencyFilter(field1Choice));
        }

        private EcmClientFilterGroup DependencyFilter(GFChoice field1Choice)
        {
            if (field1Choice.IsEmpty || EcmFilter.ecmFieldValueTwoFilterKeyId <= 0)
            {
                return null;
            }

            var foreignValue = field1Choice.Value;
            var foreignFieldId = EcmFilter.ecmFieldValueTwoForeignFilterId;
            if (foreignFieldId > 0 && foreignFieldId != EcmFilter.ecmFieldValueOneId)
            {
                // The key sits in another field of the chosen first entry: look that entry up.
                var valueField = EcmFilter.EcmFieldValueOneField;
                var foreignField = FieldById(foreignFieldId);
                if (valueField?.IndexDefinition == null || foreignField == null)
                {
                    return null;
                }

                var byValue = new EcmClientFilterGroup(Context) { type = "AND" };
                byValue.Filters.Add(EcmClientFilter.CreateFieldEquals(valueField, field1Choice.Value));
                var first = valueField.IndexDefinition.QueryOffline(byValue, null, 0, 1).FirstOrDefault();
                if (first == null)
                {
                    return null;
                }
                foreignValue = ValueOf(first, foreignField);
            }

            var group = new EcmClientFilterGroup(Context) { type = "AND" };
            group.Filters.Add(new EcmClientFilter(Context)
            {
                fieldId = EcmFilter.ecmFieldValueTwoFilterKeyId,
                compareType = "EQUAL",
                structureFilter = false,
                value1 = foreignValue,
            });
            return group;
        }

        /// <summary>
        /// The AND of the filters for both values; null when neither narrows the given filter
        /// fields.
        /// </summary>
        public EcmClientFilterGroup ToFilterGroup(string value1, string value2, List<EcmClientMaskFilterField> filterFields)
        {
            return EcmClientFilterGroup.And(
                FieldGroup(EcmFilter.ecmFieldValueOneId, value1, filterFields),
                FieldGroup(EcmFilter.ecmFieldValueTwoId, value2, filterFields));
        }
    }
}
