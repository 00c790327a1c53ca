using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Tools;
using Elnevik.UI.PopupDialogs;
using Elnevik.UI.PopupDialogs.CreateDialog;
using Elnevik.UI.PopupMenu;
using Elnevik.UI.QueryMask;
using Elnevik.UIControl.Presenters;
using SelriVex.Actions;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Tools;
using SelriVex.Tools.AsyncCollection;
using SelriVex.Tools.EntryBuilder;
using Xamarin.Forms;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The page a dashboard tile opens for its query mask: the mask's entries in a QueryView, loaded
    /// page by page (offline table, or the server when the mask has onlineView or the empty-state
    /// button asks for it). Toolbar: sort (SortAsync), filter (FilterAsync) and, when the mask
    /// allows it, create (CreateAsync). A row opens its entry in the index mask form
    /// (OpenEntryAsync); its action button opens the element actions (ShowActionsAsync). After a
    /// form closes or an action ran, the list reloads.
    /// </summary>
    public class QueryPage : DaguContentPage
    {
        public EcmClientMask QueryMask { get; }

        public QueryView QueryView { get; }

        public QueryViewPresenter Presenter { get; }

        /// <summary>
        /// dashboardFilter: the filter of the tile that opened the page (EcmClientMaskDashboardItem.
        /// Filter); it stays active in this view.
        /// </summary>
        public QueryPage(EcmContext ctx, EcmClientMask queryMask, EcmClientMaskFilter dashboardFilter = null) : base(ctx)
        {
            QueryMask = queryMask ?? throw new ArgumentNullException(nameof(queryMask));
            Title = queryMask.Title;

            QueryView = new QueryView();
            QueryView.ItemSelected += position => Run(() => OpenEntryAsync(position));
            QueryView.ActionButtonClicked += (sender, position) => Run(() => ShowActionsAsync(position));
            QueryView.HybridButtonClicked += (sender, args) => Run(SearchOnlineAsync);
            QueryView.Error += (sender, ex) => PopupPresenter.ShowError(ex);
            PageContent = QueryView;

            ToolbarItems.Add(new ToolbarItem { Text = Translator.Dic.Sorting, Order = ToolbarItemOrder.Primary, Command = new Command(() => Run(SortAsync), ToolbarItemCanExecute) });
            ToolbarItems.Add(new ToolbarItem { Text = Translator.Dic.Filter, Order = ToolbarItemOrder.Primary, Command = new Command(() => Run(FilterAsync), ToolbarItemCanExecute) });
            if (GetCreateEntries().Any())
            {
                ToolbarItems.Add(new ToolbarItem { Text = Translator.Dic.Create, Order = ToolbarItemOrder.Primary, Command = new Command(() => Run(CreateAsync), ToolbarItemCanExecute) });
            }

            Presenter = new QueryViewPresenter(QueryView, queryMask, dashboardFilter);
            Presenter.Build();
        }

        /// <summary>
        /// Runs a user action; a failure is shown, never thrown into the UI loop.
        /// </summary>
        private async void Run(Func<Task> action)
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

        #region Sort

        /// <summary>
        /// One row per mask column, the current sort marked (1 ascending, 2 descending).
        /// </summary>
        public SortDialog CreateSortDialog()
        {
            var current = Presenter.Sort;
            return new SortDialog
            {
                TitleText = Translator.Dic.Sorting,
                Icon = "fa-sort",
                Items = QueryMask.MaskColumns
                    .Where(c => c.Field != null)
                    .Select(c => new SortDialog.Choice
                    {
                        SortField = c.Field,
                        FieldName = string.IsNullOrEmpty(c.label) ? c.Field.name : c.label,
                        Active = current?.Field?.remoteId == c.Field.remoteId ? (current.Ascending ? 1 : 2) : 0,
                    })
                    .ToList(),
            };
        }

        /// <summary>
        /// Toolbar "Sort": asks for field and direction, then reloads sorted; cancel keeps the sort.
        /// </summary>
        public async Task SortAsync()
        {
            var sort = await Navigation.ShowPopupDialog(CreateSortDialog());
            if (sort != null)
            {
                await Presenter.SetSortAsync(sort);
            }
        }

        #endregion

        #region Filter

        /// <summary>
        /// Toolbar "Filter": the filter manager (toggle standard filters, add or edit custom ones;
        /// forced ones stay on), then reload with the chosen filters.
        /// </summary>
        public async Task FilterAsync()
        {
            await Navigation.ShowPopupDialog(new FilterManagerDialog(Context, Presenter.FilterManager, Presenter.PlaceholderContext));
            await Presenter.RefreshAsync();
        }

        #endregion

        #region Create

        /// <summary>
        /// The create options: the mask's create destination, if it has one and allows any way of
        /// creating.
        /// </summary>
        public List<EmbCreateEntry> GetCreateEntries()
        {
            var entries = new List<EmbCreateEntry>();
            if (QueryMask.AllowCreate && QueryMask.CreateDestinationMask != null)
            {
                entries.Add(new EmbCreateEntry(QueryMask));
            }
            return entries;
        }

        /// <summary>
        /// Toolbar "Create": asks how to create (without file, camera, file, image), then opens the
        /// new entry's form.
        /// </summary>
        public async Task CreateAsync()
        {
            var (entry, mode) = await Navigation.ShowPopupDialog(new EmbCreateDialog(GetCreateEntries()));
            if (entry != null)
            {
                await CreateEntryAsync(entry, mode);
            }
        }

        /// <summary>
        /// Builds a new entry for the option's query mask (defaults and placeholders filled by
        /// EntryBuilder) and opens it in the index mask form of the create destination in the given
        /// mode; the form handles camera, file or image for the file modes. Returns the opened page.
        /// </summary>
        public async Task<IndexFormPage> CreateEntryAsync(EmbCreateEntry option, INDEX_MODE mode)
        {
            var queryMask = option.QueryMask ?? QueryMask;
            var builder = new EntryBuilder(queryMask);
            var entry = await builder.BuildAsync(mode);

            var page = new IndexFormPage(Context, builder.IndexMask, entry, mode, parentQueryMask: queryMask);
            await OpenFormAsync(page);
            return page;
        }

        #endregion

        #region Entries

        /// <summary>
        /// Opens the loaded entry at a list position in the query's destination form (the index's
        /// default mask if the query names none). Returns the opened page, or null when the entry is
        /// not loaded or there is no form.
        /// </summary>
        public async Task<IndexFormPage> OpenEntryAsync(long position)
        {
            var entry = Presenter.GetEntry(position);
            if (entry == null)
            {
                return null;
            }

            var indexMask = QueryMask.QueryDestinationMask ?? QueryMask.IndexDefinition?.DefaultOfflineMask;
            if (indexMask == null)
            {
                await PopupPresenter.ShowInfo(Translator.Dic.NoIndexMask);
                return null;
            }

            var page = new IndexFormPage(Context, indexMask, entry, INDEX_MODE.UPDATE, parentQueryMask: QueryMask);
            await OpenFormAsync(page);
            return page;
        }

        /// <summary>
        /// Pushes the form and reloads the list once it is closed (it may have saved).
        /// </summary>
        private async Task OpenFormAsync(IndexFormPage page)
        {
            await Navigation.PushAsync(page);
            ReloadWhenClosed(page);
        }

        private async void ReloadWhenClosed(DaguContentPage page)
        {
            try
            {
                await page.PageTask;
                await Presenter.RefreshAsync();
            }
            catch (Exception ex)
            {
                PopupPresenter.ShowError(ex);
            }
        }

        /// <summary>
        /// Toolbar-less search online: the empty-state button switches the list to the server.
        /// </summary>
        public Task SearchOnlineAsync() => Presenter.SetOnlineAsync(true);

        #endregion

        #region Actions

        /// <summary>
        /// The element actions of an entry as a popup menu: its field actions (mail, phone, link,
        /// ...), a separator, then the server's element actions (for entries the server knows).
        /// </summary>
        public PopupMenu CreateActionMenu(Entry entry)
        {
            var actions = new AsyncEntryActionCollection(new EntryActionsController(), entry, QueryMask.MaskColumns.Cast<IFieldActionProvider>());
            return new PopupMenu(true)
            {
                Items = new AsyncSeparatedMenuCollection(actions.AsyncSelect<IEntryAction, IMenuItem>(action => new MenuEntry
                {
                    Icon = action.Icon,
                    Text = action.Label,
                    Color = action.Color,
                    Tag = action,
                })),
            };
        }

        /// <summary>
        /// The row's action button: shows the menu and runs the chosen action. Returns the chosen
        /// action, or null when the menu was dismissed or the entry is not loaded.
        /// </summary>
        public async Task<IEntryAction> ShowActionsAsync(long position)
        {
            var entry = Presenter.GetEntry(position);
            if (entry == null)
            {
                return null;
            }

            var chosen = await Navigation.ShowPopupDialog(CreateActionMenu(entry));
            if (!(chosen?.Tag is IEntryAction action))
            {
                return null;
            }

            await ExecuteActionAsync(entry, action);
            return action;
        }

        /// <summary>
        /// Runs an action on an entry: a server action through ElementActionExecutor (which asks for
        /// a comment where the action wants one), then the list reloads; a field action opens
        /// its target (mail, dialer, browser, map...).
        /// </summary>
        public async Task ExecuteActionAsync(Entry entry, IEntryAction action)
        {
            var executor = new ElementActionExecutor(Navigation);
            switch (action)
            {
                case EcmClientAction elementAction:
                    var result = await executor.ExecuteElementActionAsync(elementAction, entry.ElementId);
                    if (result == EcmClientAction.ResultState.Success)
                    {
                        Navigation.ShowSnackBar(Translator.Dic.ActionExecuted);
                        await Presenter.RefreshAsync();
                    }
                    else
                    {
                        await PopupPresenter.ShowInfo(Translator.Dic.ActionNotStarted);
                    }
                    break;
                case FieldAction fieldAction:
                    await executor.ExecuteFieldActionAsync(fieldAction, null, Navigation, Context);
                    break;
            }
        }

        #endregion
    }
}
