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
using SelriVex.Tools.Commands;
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
    /// filter, and in the toolbar the settings, the sync, the QR scanner, the terms and the web link
    /// (each when the customer config shows it) and the switch between online and offline view.
    /// The tiles are made once; after a sync App.UpdateContext builds a new dashboard.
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

        /// <summary>
        /// Completes when the tiles of the last appearance are built and updated.
        /// </summary>
        public Task Loaded { get; private set; } = Task.CompletedTask;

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
            if (context.Config.SHOW_QR_ON_DASHBOARD)
            {
                var qrItem = new ToolbarItem { Order = ToolbarItemOrder.Primary, Command = new Command(async () => await ScanAsync(), ToolbarItemCanExecute) };
                qrItem.SetDynamicResource(MenuItem.TextProperty, nameof(Translator.Dic.QRScanner));
                ToolbarItems.Add(qrItem);
            }
            if (context.Config.SHOW_AGB_ON_DASHBOARD && !string.IsNullOrEmpty(context.Config.AGB_URL))
            {
                var agbItem = new ToolbarItem { Order = ToolbarItemOrder.Primary, Command = new Command(async () => await Navigation.PushAsync(new AgbPage(Context)), ToolbarItemCanExecute) };
                agbItem.SetDynamicResource(MenuItem.TextProperty, nameof(Translator.Dic.TermsAndConditions));
                ToolbarItems.Add(agbItem);
            }
            if (context.Config.SHOW_WEBCLIENT_ON_DASHBOARD)
            {
                var webItem = new ToolbarItem { Order = ToolbarItemOrder.Primary, Command = new Command(async () => await Xamarin.Essentials.Browser.OpenAsync(Context.Config.URL), ToolbarItemCanExecute) };
                webItem.SetDynamicResource(MenuItem.TextProperty, nameof(Translator.Dic.OpenWebsite));
                ToolbarItems.Add(webItem);
            }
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
            await App.UpdateContext(Context);
            if (!ok)
            {
                // The failure is told on the new dashboard, which offers the sync log.
                var dashboard = Current;
                if (await dashboard.PopupPresenter.ShowAlertDialog(manager.CrutialError ? Translator.Dic.SyncFailed : Translator.Dic.Synchronization,
                    manager.CrutialError ? Translator.Dic.SyncFailedDesc : Translator.Dic.SynchronizationCompoletedWithErrors,
                    DialogButtonBar.TYPE.OK_CANCEL, "fa-exclamation-triangle", positiveText: Translator.Dic.SynchronizationLog) == true)
                {
                    await dashboard.Navigation.PushAsync(new SyncLogPage(Context));
                }
            }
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
                Loaded = presenter.Build();
                await Loaded;
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not build the dashboard.", e);
                await PopupPresenter.ShowError(e);
            }
            emptyHint.IsVisible = dashboardLayout.Children.Count == 0;
        }

        /// <summary>
        /// The QR toolbar button: scans a code and carries out its command; a cancelled scan does
        /// nothing, a failure is shown.
        /// </summary>
        private async Task ScanAsync()
        {
            try
            {
                string code = await QR.StringFromQR();
                if (!string.IsNullOrEmpty(code)) await RunCommandAsync(code);
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not carry out the scanned code.", e);
                await PopupPresenter.ShowError(e);
            }
        }

        /// <summary>
        /// Carries out the command of a scanned code: a legacy "PRINOZA#..." text (LegacyParser) or
        /// a base64 PrinozaCommand. A text that is neither throws CommandParserException.
        /// </summary>
        public Task RunCommandAsync(string code)
        {
            PrinozaCommand command;
            try
            {
                command = LegacyParser.IsLegacyFormat(code) ? LegacyParser.Parse(Context, code) : PrinozaCommand.Deserialize(Convert.FromBase64String(code));
            }
            catch (Exception e) when (!(e is CommandParserException))
            {
                throw new CommandParserException("The code is no command: " + e.Message);
            }
            return RunCommandAsync(command);
        }

        /// <summary>
        /// Carries out a command (of a code, or NotificationParser's of a push notification):
        /// ADD_CONTEXT logs in with the new account and shows it (App.UpdateContext adds it to
        /// GlobalConfig); NAVIGATE_QUERY opens the query page of the dashboard item (with its
        /// filter) or query mask; NAVIGATE_ENTRY opens the entry, or the mask when the command
        /// names no entry; CREATE_ENTRY opens a new entry of the mask; NOOP ("dashboard") goes back
        /// to the dashboard. A dashboard item or mask the account does not hold asks for a sync.
        /// </summary>
        public async Task RunCommandAsync(PrinozaCommand command)
        {
            long Id(PARAMTYPE type) => long.TryParse(command.GetParam(type), out long id) ? id : 0;
            async Task<bool> Known(EcmClientMask found)
            {
                if (found == null) await PopupPresenter.ShowInfo(Translator.Dic.PleaseSync);
                return found != null;
            }
            EcmClientMask mask;
            switch (command.Action)
            {
                case ACTION.ADD_CONTEXT:
                    var account = XamarinContext.CreateContext(null);
                    account.Config.URL = command.GetParam(PARAMTYPE.WS_URL);
                    account.Config.LOGIN = command.GetParam(PARAMTYPE.LOGIN);
                    account.Config.PASSWORD = command.GetParam(PARAMTYPE.PASSWORD);
                    await account.GetValidTokenAsync();
                    await App.UpdateContext(account);
                    break;
                case ACTION.NAVIGATE_QUERY:
                    var item = EcmClientMaskDashboardItem.QueryByRemoteId(Context, Id(PARAMTYPE.DASHBOARD_ITEM_ID));
                    mask = item?.Mask ?? EcmClientMask.QueryByRemoteId(Context, Id(PARAMTYPE.QUERY_MASK_ID));
                    if (!await Known(mask)) break;
                    await Navigation.PushAsync(new QueryPage(Context, mask, item?.filterId > 0 ? item.Filter : null));
                    break;
                case ACTION.NAVIGATE_ENTRY when command.GetParam(PARAMTYPE.ELEMENT_ID) == null && command.GetParam(PARAMTYPE.KEY_FIELD) == null:
                    mask = EcmClientMask.QueryByRemoteId(Context, Id(PARAMTYPE.INDEX_MASK_ID));
                    if (!await Known(mask)) break;
                    await Navigation.PushAsync(mask.type == EcmClientMask.TYPE_QUERY ? new QueryPage(Context, mask) : new IndexFormPage(Context, mask, null));
                    break;
                case ACTION.CREATE_ENTRY:
                    mask = EcmClientMask.QueryByRemoteId(Context, Id(PARAMTYPE.INDEX_MASK_ID));
                    if (!await Known(mask)) break;
                    await Navigation.PushAsync(mask.type == EcmClientMask.TYPE_QUERY ? await IndexFormPage.CreateEntryAsync(Context, mask) : new IndexFormPage(Context, mask, null));
                    break;
                case ACTION.NAVIGATE_ENTRY:
                    if (!await Known(EcmClientMask.QueryByRemoteId(Context, Id(PARAMTYPE.INDEX_MASK_ID)))) break;
                    await Navigation.PushAsync(await IndexFormPage.FromCommandAsync(Context, command));
                    break;
                case ACTION.NOOP:
                    await Navigation.PopToRootAsync();
                    break;
            }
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
