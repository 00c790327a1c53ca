using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Rules;
using Elnevik.Tools;
using SelriVex;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using Xamarin.Forms;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Chooses the value of a lookup ("NST") field from the entries of the field's lookup index,
    /// limited by the field's constraints and a search text. Each row shows the field's visible
    /// lookup columns. Tapping a row reports it through OnEntrySelected and closes the page.
    /// </summary>
    public class LookupPage : DaguContentPage
    {
        /// <summary>
        /// Rows are loaded in pages of this size as the list scrolls.
        /// </summary>
        private const int PageSize = 40;

        public delegate void OnEntrySelectedEvent(EcmClientMaskField field, List<Entry> results, string selection);

        /// <summary>
        /// The chosen entry and its lookup value (as text).
        /// </summary>
        public event OnEntrySelectedEvent OnEntrySelected;

        /// <summary>
        /// One row of the list.
        /// </summary>
        public class LookupItem
        {
            public Entry Entry { get; set; }
            public string Text { get; set; }
            public string Detail { get; set; }
        }

        private readonly ObservableCollection<LookupItem> items = new ObservableCollection<LookupItem>();
        private readonly SearchBar searchBar;
        private readonly ListView listView;
        private readonly ActivityIndicator loadingIndicator;
        private readonly Label emptyLabel;
        private PendingQuery pending;
        private long count;
        private bool loadingMore;

        public LookupPage(IFieldDataProvider data, EcmClientMaskField maskField, IndexPlaceholderContext placeholderContext) : base(data?.Context)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            MaskField = maskField ?? throw new ArgumentNullException(nameof(maskField));
            PlaceholderContext = placeholderContext;
            LookupField = maskField.EcmField?.LookupField ?? throw new ArgumentException("Field has no lookup field: " + maskField, nameof(maskField));
            Columns = maskField.FieldColumns.Where(c => c.visible && c.EcmField != null).OrderBy(c => c.position).ToList();
            Title = maskField.label;

            searchBar = new SearchBar { Placeholder = Translator.Dic.Search };
            searchBar.SearchButtonPressed += async (s, e) => await SearchAsync(searchBar.Text);
            searchBar.TextChanged += async (s, e) =>
            {
                // Clearing the search shows the whole list again.
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    await SearchAsync(null);
                }
            };

            loadingIndicator = new ActivityIndicator { IsRunning = true, IsVisible = false, HorizontalOptions = LayoutOptions.Center };
            emptyLabel = new Label { Text = Translator.Dic.NoEntries, IsVisible = false, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(10) };
            listView = new ListView
            {
                HasUnevenRows = true,
                ItemsSource = items,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, nameof(LookupItem.Text));
                    cell.SetBinding(TextCell.DetailProperty, nameof(LookupItem.Detail));
                    return cell;
                })
            };
            listView.ItemTapped += async (s, e) =>
            {
                listView.SelectedItem = null;
                if (e.Item is LookupItem item)
                {
                    await SelectAsync(item.Entry);
                }
            };
            listView.ItemAppearing += async (s, e) =>
            {
                if (items.Count > 0 && e.Item == items[items.Count - 1])
                {
                    await LoadMoreAsync();
                }
            };

            PageContent = new StackLayout
            {
                Spacing = 0,
                Children = { searchBar, loadingIndicator, emptyLabel, listView }
            };

            Loaded = SearchAsync(null);
        }

        public IFieldDataProvider Data { get; }

        public EcmClientMaskField MaskField { get; }

        /// <summary>
        /// The field of the lookup index whose value the mask field takes.
        /// </summary>
        public EcmFieldDefinition LookupField { get; }

        public IndexPlaceholderContext PlaceholderContext { get; }

        public List<EcmClientMaskFieldColumn> Columns { get; }

        /// <summary>
        /// Completes when the first rows are loaded.
        /// </summary>
        public Task Loaded { get; }

        /// <summary>
        /// The rows loaded so far.
        /// </summary>
        public IReadOnlyList<LookupItem> Items => items;

        /// <summary>
        /// Shows the first rows of the entries matching the search text (in the searchable
        /// columns, or the lookup field when none is searchable); null or empty shows all.
        /// </summary>
        public async Task SearchAsync(string search)
        {
            try
            {
                SetLoading(true);
                items.Clear();
                var filter = EcmClientFilterGroup.GetLookupFilterGroup(Data, MaskField, PlaceholderContext);
                if (!string.IsNullOrWhiteSpace(search))
                {
                    var searchFields = MaskField.FieldColumns.Where(c => c.searchable && c.EcmField != null).Select(c => c.EcmField).ToList();
                    if (!searchFields.Any())
                    {
                        searchFields.Add(LookupField);
                    }
                    filter = EcmClientFilterGroup.And(filter, EcmClientFilterGroup.FromSearchString(Context, search, searchFields));
                }

                pending = new PendingQuery(new PendingQueryLookupSource(MaskField, Data.OnlineData, !Data.OnlineData)) { AutoInvalidate = false };
                pending.FilterGroup = filter;
                if (MaskField.NstSortField != null)
                {
                    pending.Sort = new EcmClientSort(Context)
                    {
                        Field = MaskField.NstSortField,
                        Ascending = !string.Equals(MaskField.nstSortDirection, EcmClientSort.DESC, StringComparison.InvariantCultureIgnoreCase)
                    };
                }
                count = await pending.GetCount();
                await LoadRowsAsync(pending);
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Lookup for " + MaskField + " failed", ex);
                await Navigation.ShowError(ex);
            }
            finally
            {
                SetLoading(false);
            }
        }

        private async Task LoadMoreAsync()
        {
            if (loadingMore || pending == null || items.Count >= count)
            {
                return;
            }
            loadingMore = true;
            try
            {
                await LoadRowsAsync(pending);
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Lookup for " + MaskField + " failed", ex);
            }
            finally
            {
                loadingMore = false;
            }
        }

        private async Task LoadRowsAsync(PendingQuery query)
        {
            long end = Math.Min(count, items.Count + PageSize);
            for (long i = items.Count; i < end; i++)
            {
                var entry = await query.GetAsync(i);
                // A newer search replaced the query; its rows win.
                if (query != pending)
                {
                    return;
                }
                if (entry != null)
                {
                    items.Add(MakeItem(entry));
                }
            }
        }

        private LookupItem MakeItem(Entry entry)
        {
            var texts = Columns.Select(c => entry.GetDisplayValue(c.EcmField)).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            string lookupText = entry.GetDisplayValue(LookupField);
            return new LookupItem
            {
                Entry = entry,
                Text = texts.Any() ? texts[0] : lookupText,
                Detail = texts.Count > 1 ? string.Join(" | ", texts.Skip(1)) : null
            };
        }

        private void SetLoading(bool loading)
        {
            loadingIndicator.IsVisible = loading;
            emptyLabel.IsVisible = !loading && items.Count == 0;
        }

        /// <summary>
        /// The lookup value of an entry as the form field takes it: numbers without culture
        /// formatting, dates formatted for the field, everything else as text.
        /// </summary>
        private string SelectionOf(Entry entry)
        {
            object value = entry[LookupField.name];
            switch (value)
            {
                case null:
                    return null;
                case DateTime _:
                    return value.Format(LookupField);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Reports the entry as chosen and closes the page.
        /// </summary>
        public async Task SelectAsync(Entry entry)
        {
            if (entry == null)
            {
                return;
            }
            OnEntrySelected?.Invoke(MaskField, new List<Entry> { entry }, SelectionOf(entry));
            try
            {
                if (Navigation.NavigationStack.Contains(this))
                {
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                Log.Warn(LOG_CHANNEL.UI, "Could not close the lookup page", ex);
            }
        }
    }
}
