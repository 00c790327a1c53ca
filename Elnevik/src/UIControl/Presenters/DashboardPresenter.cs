/*
 * Builds a dashboard of tiles from stored dashboard items and keeps them refreshed. The first
 * Build call queries the items, creates one tile presenter per item and subscribes to network and
 * online-mode changes. Every later Build call, and each of those change events, only refreshes the
 * tiles.
 */
using Elnevik.UIControl.Interfaces;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Rules;
using Elnevik.Context;
using Elnevik.Navigation;
using Elnevik.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Elnevik.UIControl.Presenters
{
    public class DashboardPresenter : ViewPresenter<IDashboard>
    {
        private IEnumerable<EcmClientMaskDashboardItem> dashboardItems;
        private readonly List<DashboardTilePresenter> dashboardTilePresenters = new List<DashboardTilePresenter>();
        /// <summary>
        /// Set after the first successful setup, so later Build calls skip tile creation and go
        /// straight to the refresh.
        /// </summary>
        private bool built;

        public EcmContext Context { get; }
        private BasePlaceholderContext PlaceholderContext { get; }

        public DashboardPresenter(IDashboard view, EcmContext context) : base(view)
        {
            Context = context ?? throw new InvalidContextException("Context == null");
            // One placeholder context is shared by every tile presenter built below.
            PlaceholderContext = new BasePlaceholderContext(Context);
        }

        public async Task Build()
        {
            if (!built)
            {
                // Landscape pages get a margin of 8, 10, 8, 0; any other case gets 5 on each side.
                // The margin is set only on the first build.
                View.Margin = DaguContentPage.CurrentPage?.OrientationLandscape == true ? new Xamarin.Forms.Thickness(8, 10, 8, 0) : new Xamarin.Forms.Thickness(5, 5, 5, 5);
                dashboardItems = EcmClientMaskDashboardItem.QueryAll(Context, "position ASC");
                // Presenters and view tiles are cleared together so that each presenter stays
                // paired with the tile it was given.
                dashboardTilePresenters.Clear();
                View.ClearTiles();

                // These handlers are subscribed only inside the built guard, so repeated Build
                // calls do not add duplicates.
                NetworkUtils.NetworkChanged += NetworkUtils_NetworkChanged;
                if (Context is XamarinContext xContext)
                {
                    xContext.OnlineModeChanged += XContext_OnlineModeChanged;
                }

                // Tiles are added in query order, so the "position ASC" ordering sets their
                // on-screen order.
                foreach (EcmClientMaskDashboardItem item in dashboardItems)
                {
                    DashboardTilePresenter p = new DashboardTilePresenter(View.AddTile(), item, PlaceholderContext);
                    p.Build();
                    dashboardTilePresenters.Add(p);
                }
                built = true;
            }
            await UpdateTiles();
        }

        private async void XContext_OnlineModeChanged(object sender, bool e)
        {
            await UpdateTiles();
        }

        private async void NetworkUtils_NetworkChanged(bool online)
        {
            await UpdateTiles();
        }

        public async Task UpdateTiles()
        {
            // All tile updates start at once and are awaited as a group. With no tiles, this
            // completes immediately.
            await Task.WhenAll(dashboardTilePresenters.Select(p => p.Update()).ToArray());
        }
    }
}
