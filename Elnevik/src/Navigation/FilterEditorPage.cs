/*
 * Builds the editor's form in code: a name entry, one field, comparison and value row per
 * condition, and an add button. Every control writes straight into FilterName or its Condition, so
 * Conditions is always the current state. A change to Conditions rebuilds all rows. SaveAsync and
 * DeleteAsync turn that state into EcmClientMaskFilter records, update the FilterManager and the
 * mask caches, then pop the page. Both run through RunAsync, which shows any exception as a popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Rules;
using Elnevik.Tools;
using Elnevik.UI;
using Elnevik.UI.PopupDialogs;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Filter;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Creates or edits a custom filter of a mask: a name and one or more conditions (field,
    /// comparison, value), all of which must hold. Saving stores it with the mask (custom flag set,
    /// so it is offered again next time) and adds or updates it in the FilterManager; a new filter
    /// starts active. Only custom filters can be changed or deleted; a standard one (opened in
    /// debug mode) is shown read-only. The page closes itself after Save or Delete; PageTask
    /// completes then.
    /// </summary>
    public class FilterEditorPage : DaguContentPage
    {
        /// <summary>
        /// The comparisons offered, as understood by the offline query (StorageUtils) and the
        /// server.
        /// </summary>
        public static IReadOnlyList<(string CompareType, string Label)> CompareTypes { get; } = new List<(string, string)>
        {
            ("EQUAL", "= " + Translator.Dic.Equal),
            ("NOTEQUAL", "≠"),
            ("LIKE", "~ " + Translator.Dic.Similar),
            ("GREATERTHAN", "> " + Translator.Dic.Greater),
            ("GREATERTHANEQUALS", "≥ " + Translator.Dic.GreaterOrEqual),
            ("LESSTHAN", "< " + Translator.Dic.Smaller),
            ("LESSTHANEQUALS", "≤ " + Translator.Dic.SmallerOrEqual),
        };

        /// <summary>
        /// One condition of the filter being edited.
        /// </summary>
        public class Condition
        {
            /// <summary>
            /// Null when the mask offers no fields at all; such a condition is kept on screen but
            /// dropped by SaveAsync.
            /// </summary>
            public EcmFieldDefinition Field { get; set; }
            /// <summary>
            /// Must equal one of the CompareTypes keys, or the comparison picker starts with
            /// nothing selected.
            /// </summary>
            public string CompareType { get; set; } = "EQUAL";
            /// <summary>
            /// May stay null; it is stored as an empty string by ToFilterValue.
            /// </summary>
            public string Value { get; set; }
        }

        public FilterManager FilterManager { get; }

        /// <summary>
        /// The filter being edited; null while a new one is created.
        /// </summary>
        public BaseFilter Filter { get; private set; }

        public QueryPlaceholderContext PlaceholderContext { get; }

        /// <summary>
        /// The fields a condition can test: the mask's filter fields, else its column fields.
        /// </summary>
        public IReadOnlyList<(EcmFieldDefinition Field, string Label)> Fields { get; }

        /// <summary>
        /// Backed only by the name entry, so it holds exactly what the user typed; SaveAsync trims
        /// it.
        /// </summary>
        public string FilterName
        {
            get => nameEntry.Text;
            set => nameEntry.Text = value;
        }

        /// <summary>
        /// Any add or remove rebuilds every condition row, so rows never need updating one by one.
        /// </summary>
        public ObservableCollection<Condition> Conditions { get; } = new ObservableCollection<Condition>();

        /// <summary>
        /// False for a standard filter: nothing can be saved or deleted.
        /// </summary>
        public bool IsEditable { get; }

        /// <summary>
        /// The mask the filter belongs to; new filters are stored under its Id and its caches are
        /// invalidated after every change.
        /// </summary>
        private EcmClientMask Mask => FilterManager.EcmMask;

        private readonly Xamarin.Forms.Entry nameEntry;
        private readonly StackLayout conditionStack;

        /// <summary>
        /// The name entry and condition stack are created before Load runs, because Load sets
        /// FilterName and its added conditions trigger BuildConditionViews.
        /// </summary>
        public FilterEditorPage(EcmContext context, FilterManager manager, BaseFilter filter = null, QueryPlaceholderContext placeholderContext = null) : base(context)
        {
            FilterManager = manager ?? throw new ArgumentNullException(nameof(manager));
            Filter = filter;
            PlaceholderContext = placeholderContext;
            // A new filter (null) is always editable; an existing one only when its Custom flag is
            // set.
            IsEditable = filter == null || filter.Custom;
            Fields = FieldChoices(manager.EcmMask);

            Title = Translator.Dic.Filter;

            nameEntry = new Xamarin.Forms.Entry
            {
                Placeholder = Translator.Dic.Title,
                IsEnabled = IsEditable,
            };
            conditionStack = new StackLayout { Spacing = 4 };

            var addButton = new Button
            {
                Text = Translator.Dic.Add,
                IsVisible = IsEditable,
                HorizontalOptions = LayoutOptions.Start,
            };
            addButton.Clicked += (sender, args) => AddCondition();

            PageContent = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(10),
                    Children =
                    {
                        new Label { Text = Translator.Dic.Title, FontAttributes = FontAttributes.Bold },
                        nameEntry,
                        new Label { Text = Translator.Dic.FilterValues, FontAttributes = FontAttributes.Bold, Margin = new Thickness(0, 10, 0, 0) },
                        conditionStack,
                        addButton,
                    },
                },
            };

            if (IsEditable)
            {
                ToolbarItems.Add(new ToolbarItem { Text = Translator.Dic.Save, Order = ToolbarItemOrder.Primary, Command = new Command(async () => await RunAsync(SaveAsync), ToolbarItemCanExecute) });
                // Delete is offered only for an existing filter, since a new one has nothing
                // stored yet.
                if (filter != null)
                {
                    ToolbarItems.Add(new ToolbarItem { Text = Translator.Dic.Delete, Order = ToolbarItemOrder.Secondary, Command = new Command(async () => await RunAsync(DeleteAsync), ToolbarItemCanExecute) });
                }
            }

            // Subscribed before Load so the conditions Load adds get their rows.
            Conditions.CollectionChanged += (sender, args) => BuildConditionViews();
            Load();
        }

        /// <summary>
        /// Sorts by position before dropping entries without a field; a label that is empty falls
        /// back to the field's name, e.g. label "" on field "Status" shows "Status".
        /// </summary>
        private static List<(EcmFieldDefinition, string)> FieldChoices(EcmClientMask mask)
        {
            var fields = mask.FilterFields
                .OrderBy(f => f.position)
                .Where(f => f.Field != null)
                .Select(f => (f.Field, string.IsNullOrEmpty(f.label) ? f.Field.name : f.label))
                .ToList();
            // Column fields are the fallback only when no filter field is usable; they keep the
            // mask's column order.
            if (fields.Count == 0)
            {
                fields = mask.MaskColumns
                    .Where(c => c.Field != null)
                    .Select(c => (c.Field, string.IsNullOrEmpty(c.label) ? c.Field.name : c.label))
                    .ToList();
            }
            return fields;
        }

        /// <summary>
        /// Fills name and conditions from the edited filter; a new filter starts with one empty
        /// condition.
        /// </summary>
        private void Load()
        {
            // A standard filter without a mask filter behind it shows its name but no conditions.
            if (Filter?.Control is EcmClientMaskFilter maskFilter)
            {
                FilterName = maskFilter.name;
                foreach (var value in maskFilter.FilterValues)
                {
                    Conditions.Add(new Condition
                    {
                        Field = value.EcmField,
                        CompareType = value.compareType,
                        Value = value.value1,
                    });
                }
            }
            else if (Filter != null)
            {
                FilterName = Filter.Name;
            }
            else
            {
                AddCondition();
            }
        }

        /// <summary>
        /// Adds an empty condition on the first offered field.
        /// </summary>
        public Condition AddCondition()
        {
            // With an empty Fields list FirstOrDefault yields a tuple of nulls, so the new
            // condition has no field.
            var condition = new Condition { Field = Fields.FirstOrDefault().Field };
            Conditions.Add(condition);
            return condition;
        }

        private void BuildConditionViews()
        {
            conditionStack.Children.Clear();
            foreach (var condition in Conditions)
            {
                conditionStack.Children.Add(ConditionView(condition));
            }
        }

        /// <summary>
        /// Builds one row whose pickers and entry write directly into the given condition; the row
        /// holds no state of its own.
        /// </summary>
        private View ConditionView(Condition condition)
        {
            var fieldPicker = new Picker
            {
                ItemsSource = Fields.Select(f => f.Label).ToList(),
                SelectedIndex = Fields.ToList().FindIndex(f => f.Field?.remoteId == condition.Field?.remoteId),
                IsEnabled = IsEditable,
            };
            fieldPicker.SelectedIndexChanged += (sender, args) =>
            {
                // A negative index (nothing selected) leaves the condition's field unchanged.
                if (fieldPicker.SelectedIndex >= 0)
                {
                    condition.Field = Fields[fieldPicker.SelectedIndex].Field;
                }
            };

            var comparePicker = new Picker
            {
                ItemsSource = CompareTypes.Select(c => c.Label).ToList(),
                SelectedIndex = CompareTypes.ToList().FindIndex(c => c.CompareType == condition.CompareType),
                IsEnabled = IsEditable,
            };
            comparePicker.SelectedIndexChanged += (sender, args) =>
            {
                if (comparePicker.SelectedIndex >= 0)
                {
                    // The label list and CompareTypes share order, so the picker index maps
                    // straight back to the key.
                    condition.CompareType = CompareTypes[comparePicker.SelectedIndex].CompareType;
                }
            };

            var valueEntry = new Xamarin.Forms.Entry
            {
                Text = condition.Value,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = IsEditable,
            };
            valueEntry.TextChanged += (sender, args) => condition.Value = args.NewTextValue;

            var removeButton = new SvgButton
            {
                Source = "fa-trash",
                Color = Color.Gray,
                WidthRequest = 40,
                HeightRequest = 40,
                IsVisible = IsEditable,
            };
            // Removing from Conditions fires CollectionChanged, which rebuilds all rows without
            // this one.
            removeButton.Clicked += (sender, args) => Conditions.Remove(condition);

            return new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 4),
                Children =
                {
                    fieldPicker,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { comparePicker, valueEntry, removeButton },
                    },
                },
            };
        }

        /// <summary>
        /// The toolbar commands call this from an async lambda with no caller to catch errors, so
        /// failures are shown as a popup here instead.
        /// </summary>
        private async Task RunAsync(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                PopupPresenter.ShowError(ex);
            }
        }

        /// <summary>
        /// Validates (a name and at least one condition with a field), stores the filter and closes
        /// the page. Returns false, with a hint shown, when nothing was saved.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            if (!IsEditable)
            {
                await PopupPresenter.ShowInfo(Translator.Dic.OnlyCustomFilterCanBeModified);
                return false;
            }

            // Conditions without a field are dropped silently; e.g. three rows with one lacking a
            // field save two, and rows that all lack a field give the hint.
            var conditions = Conditions.Where(c => c.Field != null).ToList();
            if (string.IsNullOrWhiteSpace(FilterName) || conditions.Count == 0)
            {
                await PopupPresenter.ShowInfo(Translator.Dic.PleaseFillMandatoryFields);
                return false;
            }

            // An existing filter's values are not matched up: all old ones are deleted and each
            // current condition is inserted anew under the filter's Id.
            if (Filter?.Control is EcmClientMaskFilter maskFilter)
            {
                maskFilter.name = FilterName.Trim();
                foreach (var old in maskFilter.FilterValues.ToList())
                {
                    old.Delete();
                }
                maskFilter.FilterValues.Clear();
                foreach (var value in conditions.Select(ToFilterValue))
                {
                    value.EcmClientMaskFilterId = maskFilter.Id;
                    value.Insert();
                    maskFilter.FilterValues.Add(value);
                }
                maskFilter.Update();
                // Refreshes the in-memory BaseFilter from the changed mask filter so the
                // FilterManager sees the new name and values.
                Filter.Update(maskFilter);
            }
            else
            {
                // A new filter is marked custom and visible; its values are attached before Insert
                // runs.
                maskFilter = new EcmClientMaskFilter(Context)
                {
                    name = FilterName.Trim(),
                    custom = true,
                    visible = true,
                    forced = false,
                    autoFilter = true,
                    EcmMaskId = Mask.Id,
                };
                maskFilter.FilterValues.Clear();
                maskFilter.FilterValues.AddRange(conditions.Select(ToFilterValue));
                maskFilter.Insert();

                // Assigning Filter also makes a later save on this instance take the edit branch.
                Filter = new BaseFilter(maskFilter) { Active = true };
                FilterManager.Filters.Add(Filter);
            }

            // The mask lists its filters again on the next read, the new one included.
            Mask.InvalidateCaches();

            // Closes the editor only after everything is stored; on a failed check it stays open.
            await Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// Every value gets filterGroup 0, so all conditions of a filter share one group.
        /// </summary>
        private EcmClientMaskFilterValues ToFilterValue(Condition condition)
        {
            return new EcmClientMaskFilterValues(Context)
            {
                ecmFieldId = condition.Field.remoteId,
                compareType = condition.CompareType,
                value1 = condition.Value ?? string.Empty,
                filterGroup = 0,
            };
        }

        /// <summary>
        /// Deletes the edited custom filter from the mask and the manager and closes the page.
        /// </summary>
        public async Task<bool> DeleteAsync()
        {
            // Needs both a stored mask filter and the Custom flag; new and standard filters get
            // the hint.
            if (!(Filter?.Control is EcmClientMaskFilter maskFilter) || !Filter.Custom)
            {
                await PopupPresenter.ShowInfo(Translator.Dic.OnlyCustomFilterCanBeDeleted);
                return false;
            }

            // Anything but an explicit yes, including a dismissed dialog, cancels the delete.
            if (await PopupPresenter.ShowAlertDialog(Translator.Dic.Delete, FilterName, DialogButtonBar.TYPE.YES_NO, "fa-trash") != true)
            {
                return false;
            }

            maskFilter.Delete(true);
            // The filter leaves the manager's list as well, so it is no longer offered for this
            // mask.
            FilterManager.Filters.Remove(Filter);
            Mask.InvalidateCaches();

            await Navigation.PopAsync();
            return true;
        }
    }
}
