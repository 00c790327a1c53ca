/*
 * Drives App from its start through its first pages and popup dialogs, the way a user would. A new
 * data folder leads to the connection page. A folder that is seeded and then restarted leads to
 * the dashboard. A connected start, whose server is disposed at the end of each test, lets the
 * password dialog and a sync run. The "app" collection runs these tests one after another because
 * the app's state is static.
 */
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Navigation;
using Elnevik.UI.Dashboard;
using Elnevik.UI.PopupDialogs;
using SelriVex.Control;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The app's start, its first pages and its dialogs, through App as the host starts it.
    /// </summary>
    [Collection("app")]
    public class AppStartTests
    {
        /// <summary>
        /// A start without a folder argument is a fresh install, so the connection page comes first
        /// and must keep showing after the refused connect.
        /// </summary>
        [Fact]
        public Task NewInstallShowsConnectionPageThatRefusesAnEmptyUrl() => Ui.OnMainThread(async () =>
        {
            var app = Ui.StartApp();
            var page = Assert.IsType<SettingsPageConnection>(app.CurrentPage());

            page.Connect("", "demo", "demo");

            // Takes the last label that is both visible and red, so the check does not depend on
            // how many other labels the page holds.
            var message = page.Find<Label>().Last(l => l.IsVisible && l.TextColor == Color.Red);
            Assert.Equal(Translator.Dic.URLIsEmpty, message.Text);
            Assert.IsType<SettingsPageConnection>(app.CurrentPage());
        });

        [Fact]
        public Task SetUpAccountShowsDashboardWithOneTilePerItemInPositionOrder() => Ui.OnMainThread(async () =>
        {
            // The same folder is started twice. The first start creates the account, which gets a
            // URL, a login and two dashboard items. The second start reads them back and is
            // expected to open MainPage.
            var folder = Accounts.NewDataFolder();
            var first = Ui.StartApp(folder);
            var ctx = ((DaguContentPage)first.CurrentPage()).Context;
            ctx.Config.URL = "http://127.0.0.1:1/";
            ctx.Config.LOGIN = "demo";
            // Inserted with position 2 first, so the tile order asserted below comes from position
            // and not from insertion order.
            new EcmClientMaskDashboardItem(ctx) { remoteId = 2, position = 2, label = "Second" }.Insert();
            new EcmClientMaskDashboardItem(ctx) { remoteId = 1, position = 1, label = "First" }.Insert();

            var app = Ui.StartApp(folder);
            var main = Assert.IsType<MainPage>(app.CurrentPage());
            // Tiles are read only after Loaded completes.
            await main.Loaded;

            Assert.Equal(new[] { "First", "Second" }, main.Find<DashboardTileView>().Select(t => t.Title));
        });

        [Fact]
        public Task AlertReturnsTrueForPositiveAndFalseForNegativeButton() => Ui.OnMainThread(async () =>
        {
            var page = (DaguContentPage)Ui.StartApp().CurrentPage();

            // Each alert returns a task that completes when a button is clicked. Both tasks are
            // awaited only after both clicks, and each stays tied to the dialog that was current
            // when its button was clicked: POSITIVE gives true and NEGATIVE gives false.
            var yes = page.PopupPresenter.ShowAlertDialog("t", "text", DialogButtonBar.TYPE.YES_NO, null);
            ((AlertDialog)page.PopupPresenter.CurrentDialog).DialogButton.Click(DialogButtonBar.BUTTON.POSITIVE);
            var no = page.PopupPresenter.ShowAlertDialog("t", "text", DialogButtonBar.TYPE.YES_NO, null);
            ((AlertDialog)page.PopupPresenter.CurrentDialog).DialogButton.Click(DialogButtonBar.BUTTON.NEGATIVE);

            Assert.True(await yes);
            Assert.False(await no);
        });

        [Fact]
        public Task PasswordDialogStoresNewPasswordAndInvalidatesToken() => Ui.OnMainThread(async () =>
        {
            // The server is disposed by the using block below once the test ends.
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                // The token is fetched first, so the same object can be shown to lose its token
                // value after the password change.
                var token = await ctx.GetValidTokenAsync();
                var page = (DaguContentPage)app.CurrentPage();

                var answer = page.PopupPresenter.ShowPopupDialog(new PasswordDialog(ctx));
                var dialog = (PasswordDialog)page.PopupPresenter.CurrentDialog;
                dialog.Find<Entry>().Single().Text = "changed";
                dialog.DialogButton.Click(DialogButtonBar.BUTTON.OK);

                Assert.True(await answer);
                Assert.Equal("changed", ctx.Config.PASSWORD);
                // The new password is stored in the config, and the earlier token's value is now
                // null.
                Assert.Null(token.token);
            }
        });

        [Fact]
        public Task AfterASyncTheDashboardOpensTheTermsAndTheWebLink() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var main = MainPage.Current;

                // Executing the toolbar command stands in for a tap. Navigation happens later,
                // hence the wait for AgbPage.
                main.ToolbarItems.Single(t => t.Text == Translator.Dic.TermsAndConditions).Command.Execute(null);
                await Ui.WaitFor(() => app.CurrentPage() is AgbPage);
                var web = app.CurrentPage().Find<WebView>().Single();
                Assert.Equal("https://demo.example/terms.html", ((UrlWebViewSource)web.Source).Url);

                main.ToolbarItems.Single(t => t.Text == Translator.Dic.OpenWebsite).Command.Execute(null);
                // Opening the website records the account's URL as the browser's last URI.
                Assert.Equal(ctx.Config.URL, Xamarin.Essentials.Browser.LastUri);
            }
        });
    }
}
