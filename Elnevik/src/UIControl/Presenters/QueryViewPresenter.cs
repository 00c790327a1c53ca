using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Rules;
using Elnevik.UI.GlobalFilter;
using Elnevik.UIControl.Interfaces;
using SelriVex;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Filter;
using SelriVex.Rules;
using SelriVex.Tools;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// Presenter for the query view: builds the paged query of a query mask and feeds it to the
    /// view. The query reads the offline table, or the server when the mask has onlineView or
    /// SetOnlineAsync(true) asks for it. Its filter is the AND of the active or forced mask
    /// filters (FilterManager) and the global filter for this mask, with placeholders solved;
    /// its sort starts as the mask's order-by field.
    /// </summary>
    public class QueryViewPresenter : ViewPresenter<IQueryView>
    {
        public EcmClientMask QueryMask { get; }

        public EcmContext Context => QueryMask.Context;

        /// <summary>
        /// The mask's default filters (custom ones included); a dashboard filter given to the
        /// constructor is active and forced.
        /// </summary>
        public FilterManager FilterManager { get; }

        public QueryPlaceholderContext PlaceholderContext { get; }

        public EcmClientSort Sort { get; private set; }

        /// <summary>
        /// True while the query asks the server instead of the offline table.
        /// </summary>
        public bool Online { get; private set; }

        /// <summary>
        /// The query the view shows; replaced when Online changes.
        /// </summary>
        public PendingQuery PendingQuery { get; private set; }

        private readonly EcmClientMaskFilter dashboardFilter;

        public QueryViewPresenter(IQueryView view, EcmClientMask queryMask, EcmClientMaskFilter dashboardFilter = null) : base(view)
        {
            QueryMask = queryMask ?? throw new ArgumentNullException(nameof(queryMask));
            this.dashboardFilter = dashboardFilter;
            FilterManager = new FilterManager(queryMask);
            PlaceholderContext = new QueryPlaceholderContext(queryMask.Context);
        }

        /// <summary>
        /// Sets up the view and starts loading the first page. Call once.
        /// </summary>
        public void Build()
        {
            View.QueryMask = QueryMask;
            View.Columns = QueryMask.MaskColumns.Cast<IQueryColumn>().ToList();
            View.Icons = QueryMask.Icons;

            FilterManager.LoadDefaultFilters();
            ApplyDashboardFilter();

            Sort = DefaultSort();
            Online = QueryMask.onlineView;

            ShowQuery();
        }

        /// <summary>
        /// The dashboard tile's filter stays on in this view: its entry in the manager (added if
        /// the mask does not list it) becomes active and forced.
        /// </summary>
        private void ApplyDashboardFilter()
        {
            if (dashboardFilter == null)
            {
                return;
            }

            var filter = FilterManager.Filters.FirstOrDefault(f => f.Control is EcmClientMaskFilter maskFilter && maskFilter == dashboardFilter);
            if (filter == null)
            {
                filter = new BaseFilter(dashboardFilter);
                FilterManager.Filters.Add(filter);
            }

            filter.Active = true;
            filter.Forced = true;
            filter.Description = Translator.Dic.DashboardFilter;
            filter.Update();
        }

        /// <summary>
        /// The mask's order-by field and direction ("DESC" sorts descending, anything else
        /// ascending), or null when the mask names no field.
        /// </summary>
        private EcmClientSort DefaultSort()
        {
            if (QueryMask.orderByFieldId <= 0)
            {
                return null;
            }

            var field = EcmFieldDefinition.QueryByRemoteId(Context, QueryMask.orderByFieldId);
            if (field == null)
            {
                return null;
            }

            return new EcmClientSort(Context)
            {
                Field = field,
                Ascending = !string.Equals(QueryMask.orderByType, EcmClientSort.DESC, StringComparison.OrdinalIgnoreCase),
            };
        }

        /// <summary>
        /// The AND of the mask filters and the global filter, placeholders solved; null when
        /// neither narrows the query.
        /// </summary>
        public EcmClientFilterGroup BuildFilterGroup()
        {
            var groups = new List<EcmClientFilterGroup>();

            var maskFilters = FilterManager.Combined;
            if (maskFilters != null && !maskFilters.IsEmpty)
            {
                groups.Add(maskFilters);
            }

            var globalFilter = GlobalFilterManager.ForContext(Context).GetFilterGroup(QueryMask);
            if (globalFilter != null && !globalFilter.IsEmpty)
            {
                groups.Add(globalFilter);
            }

            var combined = EcmClientFilterGroup.And(groups.ToArray());
            return combined == null ? null : PlaceholderSolver.SolveDeep(combined, PlaceholderContext);
        }

        /// <summary>
        /// A new query for the current Online, filters and sort, handed to the view (which loads
        /// it). Offline filters are not applied to online queries, so the server searches entries
        /// that are not in the offline table as well.
        /// </summary>
        private void ShowQuery()
        {
            PendingQuery = new PendingQuery(new PendingQueryIndexSource(QueryMask.IndexDefinition, Online, false))
            {
                AutoInvalidate = false,
                FilterGroup = BuildFilterGroup(),
                Sort = Sort,
            };

            View.IsHybridEnabled = !Online && Context.Config.ONLINEMODE;
            View.PendingQuery = PendingQuery;
        }

        /// <summary>
        /// Reloads with a new sort; null keeps the current one.
        /// </summary>
        public async Task SetSortAsync(EcmClientSort sort)
        {
            if (sort == null)
            {
                return;
            }

            Sort = sort;
            PendingQuery.Sort = sort;
            await ReloadAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Reloads with the current state of the mask filters and the global filter, e.g. after
        /// the filter dialog.
        /// </summary>
        public async Task RefreshAsync()
        {
            PendingQuery.FilterGroup = BuildFilterGroup();
            await ReloadAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Switches between the offline table and the server; the view gets a new query and loads
        /// its first page.
        /// </summary>
        public async Task SetOnlineAsync(bool online)
        {
            Online = online;
            ShowQuery();
            await View.LoadingTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Clears the cached rows; the view reloads through the query's invalidation event.
        /// </summary>
        private async Task ReloadAsync()
        {
            await PendingQuery.Invalidate(true).ConfigureAwait(false);
            await View.LoadingTask.ConfigureAwait(false);
        }

        /// <summary>
        /// The loaded entry at a list position, or null if it is not loaded.
        /// </summary>
        public Entry GetEntry(long position) => PendingQuery?[position];
    }
}
