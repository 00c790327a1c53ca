using Elnevik.UI.Dashboard;
using Elnevik.UIControl.Interfaces;
using Elnevik.UIControl.Presenters;
using SelriVex.Context;
using SelriVex.Tools.Logger;
using System;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The dashboard of an account, the app's root page once the account is set up: one tile per
    /// dashboard item of the last sync (DashboardPresenter), a hint while there is none, and the
    /// settings in the toolbar. The tiles are made once; App.UpdateContext builds a new dashboard
    /// (e.g. after a sync that changed the dashboard items).
    /// </summary>
    public class MainPage : DaguContentPage, IDashboard
    {
        private readonly DashboardLayout dashboardLayout;
        private readonly Label emptyHint;
        private readonly DashboardPresenter presenter;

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

            dashboardLayout = new DashboardLayout();
            emptyHint = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(20),
                IsVisible = false
            };
            emptyHint.SetDynamicResource(Label.TextProperty, nameof(Translator.Dic.PleaseSync));
            PageContent = new ScrollView
            {
                Content = new StackLayout { Children = { emptyHint, dashboardLayout } }
            };

            presenter = new DashboardPresenter(this, context);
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
