using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using Elnevik.Tools;
using Elnevik.UIControl.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.UI.QueryMask
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryView : ContentView, IQueryView
    {
        private PendingQueryListAdapter listAdapter;
        private SelriVex.PendingQuery pending;
        private bool isHybridEnabled = false;

        public event ItemSelectedDelegate ItemSelected;
        public event EventHandler<Exception> Error;
        public event EventHandler<long> ActionButtonClicked;
        public event EventHandler HybridButtonClicked;


        public bool IsEmbedded { get; set; }

        public List<IQueryColumn> Columns { get; set; }

        public List<EcmClientMaskIcon> Icons { get; set; }

        public EcmClientMask QueryMask { get; set; }

        /// <summary>
        /// Mirrored into the empty-state hint so its online button follows the same setting.
        /// </summary>
        public bool IsHybridEnabled
        {
            get => isHybridEnabled;
            set
            {
                isHybridEnabled = value;
                EmptyStateHint.IsHybridEnabled = value;
            }
        }

        private EcmContext Context => QueryMask?.Context;

        private void List_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            UpdateEmptyStateVisibility();
        }

        /// <summary>
        /// The hint appears only when the list is empty and no load is running, so an empty list
        /// shows just the indicator while loading; the list shows only when it has rows. A change
        /// is dispatched only when it differs from the current state.
        /// </summary>
        private void UpdateEmptyStateVisibility()
        {
            var empty = !listAdapter.Any();
            var emptyState = empty && !Loading;

            if (EmptyStateHint.IsVisible != emptyState)
            {
                DaguExtensions.UIE(() => EmptyStateHint.IsVisible = emptyState);
            }

            if (listView.IsVisible == empty)
            {
                DaguExtensions.UIE(() => listView.IsVisible = !empty);
            }
        }

        /// <summary>
        /// The row models loaded so far (the list's ItemsSource); null until PendingQuery is set.
        /// </summary>
        public PendingQueryListAdapter ListAdapter => listAdapter;

        /// <summary>
        /// The load started by the last set or invalidation of PendingQuery. It never fails: errors
        /// are handled as described at LoadAsync.
        /// </summary>
        public Task LoadingTask { get; private set; } = Task.CompletedTask;

        /// <summary>
        /// Replacing the query detaches the old one and its adapter first, so its invalidation no
        /// longer reloads this view. It then builds a fresh adapter and loads at once. The value must
        /// not be null.
        /// </summary>
        public SelriVex.PendingQuery PendingQuery
        {
            get => pending;
            set
            {
                if (pending != null)
                {
                    pending.QueryInvalidated -= Pending_QueryInvalidated;
                    listAdapter.Unsubscribe();
                    listAdapter.CollectionChanged -= List_CollectionChanged;
                }

                pending = value;
                listAdapter = new PendingQueryListAdapter(PendingQuery, MakeEntryModel);
                listAdapter.CollectionChanged += List_CollectionChanged;

                listView.ItemsSource = listAdapter;
                
                pending.QueryInvalidated += Pending_QueryInvalidated;

                Pending_QueryInvalidated();
            }
        }

        /// <summary>
        /// Valid only after PendingQuery has been set; before that the adapter and the query are
        /// null.
        /// </summary>
        public void Unsubscribe()
        {
            listAdapter.Unsubscribe();
            listAdapter.CollectionChanged -= List_CollectionChanged;
            pending.QueryInvalidated -= Pending_QueryInvalidated;
        }

        private void Pending_QueryInvalidated()
        {
            LoadingTask = LoadAsync();
        }

        /// <summary>
        /// Every failure is handled here, so the task never faults. Bad credentials prompt for the
        /// password and invalidate again on confirm. A temporary lock shows the message and leaves
        /// the page on OK. Anything else goes to Error. Loading is cleared before each dialog so
        /// the indicator does not sit behind it.
        /// </summary>
        private async Task LoadAsync()
        {
            try
            {
                Loading = true;

                var adapter = listAdapter;

                // Nothing is cached for an empty result.
                if (await PendingQuery.GetCount().ConfigureAwait(false) > 0)
                {
                    await PendingQuery.CacheData(0).ConfigureAwait(false);
                }

                // The rows are in the list when the load completes.
                await adapter.SyncAsync().ConfigureAwait(false);
            }
            catch (BadCredentialsException)
            {
                Loading = false;

                await DaguExtensions.UIE(async () =>
                {
                    if (await this.Navigation.ShowPopupDialog<bool>(new UI.PopupDialogs.PasswordDialog(Context)).ConfigureAwait(false))
                    {
                        await PendingQuery.Invalidate(true).ConfigureAwait(false);
                    }
                }).ConfigureAwait(false);
            }
            catch (UserTemporaryLockedException ex)
            {
                Loading = false;

                await DaguExtensions.UIE(async () =>
                {
                    if (await DaguExtensions.ShowAlertDialog(Navigation, Translator.Dic.Information, Translator.Dic.WebServiceFault, UI.PopupDialogs.DialogButtonBar.TYPE.OK, "fa-wrench", ex.Message).ConfigureAwait(false) == true)
                    {
                        await Navigation.PopAsync().ConfigureAwait(false);
                    }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Error?.Invoke(this, ex);
            }
            finally
            {
                Loading = false;
            }
        }


        private bool loading;

        /// <summary>
        /// The getter reads the value last set; the indicator follows once the queued main-thread
        /// update has run.
        /// </summary>
        public bool Loading
        {
            get => loading;
            set
            {
                if (value == Loading)
                {
                    return;
                }

                loading = value;
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    LoadingIndicator.IsVisible = value;
                    listView.IsVisible = !value;
                    UpdateEmptyStateVisibility();
                    this.InvalidateMeasure();
                    this.InvalidateLayout();
                }));
            }
        }

        public QueryView()
        {
            InitializeComponent();
                        
            listView.SelectionMode = ListViewSelectionMode.None;
        }

        public class EntryModel
        {
            public class EntryBundle
            {
                public bool IsEmbedded { get; set; }
                public bool ShowActions { get; set; }
                public Entry Data { get; set; }
                public List<IQueryColumn> Columns { get; set; }
                public long Position { get; set; }
                public ItemSelectedDelegate SelectItemDelegate { get; set; }
                public List<EcmClientMaskIcon> MaskIcons { get; set; }
                public EcmClientMask QueryMask { get; set; }
            }

            public EntryBundle Bundle { get; set; }
        }

        public bool ShowActions { get; set; } = true;

        /// <summary>
        /// Columns, Icons and QueryMask are read when the row is built, so QueryMask must be set by
        /// then. Actions show only if both ShowActions and the mask allow them.
        /// </summary>
        private EntryModel MakeEntryModel(Entry entry, long index)
        {
            return new EntryModel
            {
                Bundle = new EntryModel.EntryBundle
                {
                    ShowActions = ShowActions && QueryMask.showElementStateActions,
                    Data = entry,
                    Columns = Columns,
                    Position = index,
                    SelectItemDelegate = SelectItem,
                    MaskIcons = Icons,
                    QueryMask = QueryMask,
                    IsEmbedded = IsEmbedded
                }
            };
        }

        /// <summary>
        /// Paging: when the last loaded row appears, the next block is fetched (LoadNextPageAsync).
        /// For example, with 50 rows shown out of 120, row 49 triggers the fetch. Failures go to
        /// Error.
        /// </summary>
        private async void listView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            //check if we have reached the last uncached element
            var bundle = (e.Item as EntryModel).Bundle;
            if (bundle.Position == listAdapter.Count - 1)
            {
                try
                {
                    await LoadNextPageAsync();
                }
                catch (Exception ex)
                {
                    Error?.Invoke(this, ex);
                }
            }
        }

        /// <summary>
        /// Fetches the block after the loaded rows, starting at the current cache size, if the
        /// query holds more; the new rows are in the adapter when it completes. Returns whether a
        /// block was requested.
        /// </summary>
        public async Task<bool> LoadNextPageAsync()
        {
            var currentCount = listAdapter.Count;
            var pqCount = await PendingQuery.GetCount();

            if (currentCount >= pqCount)
            {
                return false;
            }

            // Lists of 20 rows or fewer fetch more rows without showing the snackbar.
            if (listAdapter.Count > 20) // If we are at the end and loading further elements is required, display a info snackbar
            {
                this.Navigation.ShowSnackBar(Translator.Dic.LoadingMore, null, "fa-long-arrow-down", 3000, 0);
            }

            var adapter = listAdapter;
            await PendingQuery.GetAsync(PendingQuery.Cache.LongCount()).ConfigureAwait(false);
            await adapter.SyncAsync().ConfigureAwait(false);
            return true;
        }

        private void SelectItem(long itemPosition)
        {
            ItemSelected?.Invoke(itemPosition);
        }

        private void OnActionUITapped(QueryMaskEntryView sender)
        {

        }

        private void ActionButton_Clicked(object sender, long position)
        {
            ActionButtonClicked?.Invoke(this, position);
        }

        void OnlineButtonClicked(object sender, EventArgs args)
        {
            HybridButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        public delegate void ItemSelectedDelegate(long itemPosition);

        public override string ToString() => "PQ: " + (PendingQuery?.ToString() ?? "") + "; " + base.ToString();
    }
}
