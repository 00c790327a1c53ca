using Elnevik.Navigation;
using Elnevik.Tools;
using Elnevik.UI.GlobalFilter;
using Elnevik.UIControl.Interfaces;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Filter;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// Presenter for one dashboard tile: title, icon and colours come from the
    /// EcmClientMaskDashboardItem (Build), count and status are computed on every Update, and a tap
    /// opens the tile's mask.
    /// </summary>
    public class DashboardTilePresenter : ViewPresenter<IDashboardTile>
    {
        private readonly SemaphoreSlim updateSemaphore = new SemaphoreSlim(1, 1);
        private bool built;

        public EcmClientMaskDashboardItem Item { get; }
        private BasePlaceholderContext PlaceholderContext { get; }
        private EcmContext Context => Item.Context;

        public DashboardTilePresenter(IDashboardTile view, EcmClientMaskDashboardItem item, BasePlaceholderContext placeholderContext) : base(view)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            PlaceholderContext = placeholderContext ?? throw new ArgumentNullException(nameof(placeholderContext));
        }

        /// <summary>
        /// Copies the tile's fixed look onto the view and listens to its taps. Called once; later
        /// calls do nothing.
        /// </summary>
        public void Build()
        {
            if (built) return;
            built = true;

            // The label may hold placeholders such as the user name.
            View.Title = PlaceholderSolver.Solve(Item.label ?? string.Empty, DataType.TEXT, PlaceholderContext);
            View.Icon = string.IsNullOrEmpty(Item.icon) ? "fa-folder-open" : Item.icon;
            View.BackgroundColor = Item.backgroundColor.ToColor(System.Drawing.Color.White);
            System.Drawing.Color textColor = Item.textColor.ToColor(System.Drawing.Color.Black);
            View.TextColor = textColor;
            View.IconColor = Item.iconColor.ToColor(textColor);
            // Only query masks have entries to count.
            View.ShowCount = Item.showCount && Item.Mask?.type == EcmClientMask.TYPE_QUERY;
            View.Status = Item.Mask?.onlineView == true ? DashboardTileStatus.ONLINE : DashboardTileStatus.OFFLINE;
            View.Clicked += View_Clicked;
        }

        /// <summary>
        /// Computes status and count. An online mask needs the network and the account's online
        /// mode; otherwise the tile shows CONNECTION_LOST or DISABLED and keeps its last count. A
        /// failed count shows ERROR. Calls that overlap run one after the other.
        /// </summary>
        public async Task Update()
        {
            await updateSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                EcmClientMask mask = Item.Mask;
                if (mask == null)
                {
                    OnView(() => View.Status = DashboardTileStatus.ERROR);
                    return;
                }

                DashboardTileStatus status = CurrentStatus(mask);
                OnView(() => View.Status = status);
                if (status != DashboardTileStatus.ONLINE && status != DashboardTileStatus.OFFLINE)
                {
                    return;
                }

                if (View.ShowCount)
                {
                    // -1 shows the spinner until the count is known.
                    OnView(() => View.Count = -1);
                    long count = await mask.Count(FilterGroup(mask)).ConfigureAwait(false);
                    if (count < 0)
                    {
                        // The server could not count.
                        OnView(() =>
                        {
                            View.Count = 0;
                            View.Status = DashboardTileStatus.ERROR;
                        });
                    }
                    else
                    {
                        OnView(() => View.Count = count);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.UI, "Dashboard tile '" + Item.label + "' could not be updated.", e);
                OnView(() =>
                {
                    if (View.Count < 0) View.Count = 0;
                    View.Status = DashboardTileStatus.ERROR;
                });
            }
            finally
            {
                updateSemaphore.Release();
            }
        }

        private DashboardTileStatus CurrentStatus(EcmClientMask mask)
        {
            if (!mask.onlineView)
            {
                return DashboardTileStatus.OFFLINE;
            }
            if (!Context.Config.ONLINEMODE)
            {
                return DashboardTileStatus.DISABLED;
            }
            return NetworkUtils.IsOnline ? DashboardTileStatus.ONLINE : DashboardTileStatus.CONNECTION_LOST;
        }

        /// <summary>
        /// The filter of the tile's entry list (as QueryViewPresenter builds it): the mask's forced
        /// and automatic filters with the tile's own filter switched on, and the global filter,
        /// placeholders resolved; null when nothing narrows the query.
        /// </summary>
        private EcmClientFilterGroup FilterGroup(EcmClientMask mask)
        {
            var manager = new FilterManager(mask);
            manager.LoadDefaultFilters();
            if (Item.filterId > 0 && Item.Filter != null)
            {
                BaseFilter tileFilter = manager.Filters.FirstOrDefault(f => f.Control is EcmClientMaskFilter maskFilter && maskFilter.remoteId == Item.filterId);
                if (tileFilter == null)
                {
                    tileFilter = new BaseFilter(Item.Filter);
                    manager.Filters.Add(tileFilter);
                }
                tileFilter.Active = true;
                // rebuilds manager.Combined
                tileFilter.Update();
            }

            var groups = new List<EcmClientFilterGroup>();
            if (manager.Combined != null && !manager.Combined.IsEmpty)
            {
                groups.Add(manager.Combined);
            }
            EcmClientFilterGroup globalFilter = GlobalFilterManager.ForContext(Context).GetFilterGroup(mask);
            if (globalFilter != null && !globalFilter.IsEmpty)
            {
                groups.Add(globalFilter);
            }
            EcmClientFilterGroup combined = EcmClientFilterGroup.And(groups.ToArray());
            return combined == null ? null : PlaceholderSolver.SolveDeep(combined, PlaceholderContext);
        }

        private async void View_Clicked(object sender, EventArgs e)
        {
            try
            {
                await OpenMaskAsync();
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Dashboard tile '" + Item.label + "' could not open its mask.", ex);
                var popupPresenter = MainPage.Current?.PopupPresenter;
                if (popupPresenter != null)
                {
                    await popupPresenter.ShowError(ex);
                }
            }
        }

        /// <summary>
        /// Opens the tile's mask: the entry list of a query mask (with the tile's filter), the
        /// form of an index mask. An online mask without connection only tells so.
        /// </summary>
        private async Task OpenMaskAsync()
        {
            EcmClientMask mask = Item.Mask ?? throw new InvalidOperationException("The mask of dashboard item " + Item.remoteId + " is missing; please sync.");
            // the dashboard that shows the tile
            MainPage page = MainPage.Current;
            if (mask.onlineView && (!NetworkUtils.IsOnline || !Context.Config.ONLINEMODE))
            {
                if (page?.PopupPresenter != null)
                {
                    await page.PopupPresenter.ShowError(Context.Config.ONLINEMODE ? Translator.Dic.NoInternetConnection : Translator.Dic.YouAreInOfflineMode);
                }
                return;
            }
            INavigation navigation = page?.Navigation ?? Application.Current.MainPage.Navigation;
            Page maskPage = mask.type == EcmClientMask.TYPE_QUERY
                ? new QueryPage(Context, mask, Item.filterId > 0 ? Item.Filter : null)
                // an index mask opens with a new entry
                : new IndexFormPage(Context, mask, null);
            await navigation.PushAsync(maskPage);
        }

        private static void OnView(Action action)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                action();
            }
        }
    }
}
