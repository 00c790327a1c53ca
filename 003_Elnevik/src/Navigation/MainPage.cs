using Elnevik.Context;
using Elnevik.Synchronisation;
using Elnevik.Tools;
using Elnevik.UI.Dashboard;
using Elnevik.UI.GlobalFilter;
using Elnevik.UI.PopupDialogs;
using Elnevik.UIControl.Interfaces;
using Elnevik.UIControl.Presenters;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Synchronisation;
using SelriVex.Tools.Background.Tasks;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The dashboard of an account, the app's root page once the account is set up: one tile per
    /// dashboard item of the last sync (DashboardPresenter), a hint while there is none, the global
    /// filter, and in the toolbar the settings, the sync and the switch between online and offline
    /// view. The tiles are made once; after a sync App.UpdateContext builds a new dashboard.
    /// </summary>
    public class MainPage : DaguContentPage, IDashboard
    {
        private readonly DashboardLayout dashboardLayout;
        private readonly Label emptyHint;
        private readonly DashboardPresenter presenter;
        private readonly ToolbarItem onlineItem;
        private readonly Label syncStatus;

        /// <summary>
        /// The dashboard created last, i.e. the one of the current account.
        /// </summary>
        public static MainPage Current { get; private set; }

        public MainPage(EcmContext context) : base(context)
        {
            Current = this;
            Title = context.Config.SERVERNAME;

            var settingsItem = new ToolbarItem { Order = ToolbarItemOrder.Primary, Command = new Command(OpenSettings, ToolbarItemCanExecute) };
            settingsItem.SetDynamicResource(MenuItem.TextProperty, nameof(Translator.Dic.Settings));
            ToolbarItems.Add(settingsItem);
            var syncItem = new ToolbarItem { Order = ToolbarItemOrder.Primary, Command = new Command(async () => await SyncAsync(), ToolbarItemCanExecute) };
            syncItem.SetDynamicResource(MenuItem.TextProperty, nameof(Translator.Dic.Synchronize));
            ToolbarItems.Add(syncItem);
            onlineItem = new ToolbarItem { Order = ToolbarItemOrder.Secondary, Command = new Command(ToggleOnlineMode, ToolbarItemCanExecute) };
            ToolbarItems.Add(onlineItem);
            UpdateOnlineItem();

            dashboardLayout = new DashboardLayout();
            emptyHint = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(20),
                IsVisible = false
            };
            emptyHint.SetDynamicResource(Label.TextProperty, nameof(Translator.Dic.PleaseSync));
            var globalFilter = new GlobalFilterView(context);
            PageContent = new ScrollView
            {
                Content = new StackLayout { Children = { globalFilter, emptyHint, dashboardLayout } }
            };
            syncStatus = new Label { Margin = new Thickness(10), IsVisible = false };
            BottomBarContent = syncStatus;

            presenter = new DashboardPresenter(this, context);
            globalFilter.FilterChanged += async (s, e) => await presenter.UpdateTiles();
        }

        private void UpdateOnlineItem()
        {
            onlineItem.Text = Context.Config.ONLINEMODE ? Translator.Dic.SwitchToOffline : Translator.Dic.SwitchToOnline;
        }

        private void ToggleOnlineMode()
        {
            ((XamarinContext)Context).SetOnlineMode(!Context.Config.ONLINEMODE);
            UpdateOnlineItem();
        }

        /// <summary>
        /// The sync: the overview of what is pending first, then the upload of the saved entries
        /// and the sync steps, with the progress below the dashboard. The sync log is written for
        /// SyncLogPage, and the dashboard is built anew from the synced items. Returns whether the
        /// sync ran without errors.
        /// </summary>
        public async Task<bool> SyncAsync()
        {
            if (!Context.Config.ONLINEMODE)
            {
                await PopupPresenter.ShowInfo(Translator.Dic.YouAreInOfflineMode, Translator.Dic.Synchronization, "fa-cloud");
                return false;
            }
            try
            {
                await Context.GetValidTokenAsync();
                var preview = new SyncPreview(Context);
                await preview.PreviewAsync();
                if (!await PopupPresenter.ShowPopupDialog(new SyncPreviewDialog(preview)))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.SYNC, "Could not start the sync.", e);
                await PopupPresenter.ShowError(e);
                return false;
            }

            syncStatus.IsVisible = true;
            var manager = new SynchronisationManager(Context, Environment.OSVersion.VersionString, Context.DeviceType, App.HR_VERSION, NetworkUtils.IsOnline ? "online" : "offline");
            manager.SyncSteps.Add(new SyncStepConfig(Context));
            manager.SyncSteps.Add(new SyncStepFormatType(Context));
            manager.SyncSteps.Add(new SyncStepWait(Context));
            manager.SyncSteps.Add(new SyncStepDefinitions(Context));
            manager.SyncSteps.Add(new SyncStepGlobalFilter(Context));
            manager.SyncSteps.Add(new SyncStepData(Context));
            manager.AnalyseLog.TaskInfoAvaible += (s, info) => Device.BeginInvokeOnMainThread(() => syncStatus.Text = info.text);
            manager.SyncProgress += info => Device.BeginInvokeOnMainThread(() => syncStatus.Text = Translator.Dic.Synchronization + " " + (int)(info.Progress * 100) + "%");
            try
            {
                if (EcmLocalEntry.QueryAll(Context).Any())
                {
                    var upload = new LocalEntrySyncBackgroundTask(Context, null);
                    App.BackgroundWorker.Schedule(upload);
                    await upload.Task;
                }
                manager.Start();
                await manager.Task;
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.SYNC, "The upload of the saved entries failed.", e);
                await PopupPresenter.ShowError(e);
                return false;
            }
            finally
            {
                syncStatus.IsVisible = false;
            }

            File.WriteAllText(SyncLogPage.GetFilePath(Context), manager.AnalyseLog.GenerateHTML());
            bool ok = !manager.CrutialError && manager.SyncSteps.Sum(s => s.Errors) == 0;
            if (manager.CrutialError)
                await PopupPresenter.ShowInfo(Translator.Dic.SyncFailedDesc, Translator.Dic.SyncFailed, "fa-exclamation-triangle");
            else if (!ok)
                await PopupPresenter.ShowInfo(Translator.Dic.SynchronizationCompoletedWithErrors, Translator.Dic.Synchronization, "fa-exclamation-triangle");
            await App.UpdateContext(Context);
            return ok;
        }

        /// <summary>
        /// The tiles are built on the first appearance and refreshed on every later one (e.g.
        /// back from a mask or after a sync).
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await presenter.Build();
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not build the dashboard.", e);
                await PopupPresenter.ShowError(e);
            }
            emptyHint.IsVisible = dashboardLayout.Children.Count == 0;
        }

        private async void OpenSettings()
        {
            await Navigation.PushAsync(new SettingsPage(Context));
        }

        #region IDashboard
        Thickness IDashboard.Margin
        {
            get => dashboardLayout.Margin;
            set => dashboardLayout.Margin = value;
        }

        public IDashboardTile AddTile()
        {
            var tile = new DashboardTileView();
            dashboardLayout.Children.Add(tile);
            return tile;
        }

        public void ClearTiles()
        {
            dashboardLayout.Children.Clear();
        }
        #endregion
    }
}
