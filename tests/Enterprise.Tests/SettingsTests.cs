/*
 * Reaches the settings page from the dashboard toolbar of a connected account. Through it the
 * tests toggle debug mode by tapping the version label and reset every account. They also open the
 * sync and debug logs through the info menu and edit an HTML field in the rich text editor. The
 * helpers open pages by executing commands, wait for the resulting page or dialog, and answer
 * alerts with a chosen button. Most steps are followed by a wait because pages and dialogs appear
 * later.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Elnevik;
using Elnevik.Context;
using Elnevik.Navigation;
using Elnevik.Navigation.DebugPages;
using Elnevik.Tools;
using Elnevik.UI;
using Elnevik.UI.Dashboard;
using Elnevik.UI.HtmlEditor;
using Elnevik.UI.IndexMask;
using Elnevik.UI.PopupDialogs;
using SelriVex.Tools.Logger;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The settings page and what it leads to (debug mode, reset, sync log, debug log), and the
    /// rich text editor of an HTML field, reached from the dashboard as a user does.
    /// </summary>
    [Collection("app")]
    public class SettingsTests
    {
        /// <summary>
        /// Uses the toolbar of MainPage.Current, so the dashboard must be the main page when this
        /// is called.
        /// </summary>
        private static async Task<SettingsPage> OpenSettings(App app)
        {
            MainPage.Current.ToolbarItems.First(t => t.Text == Translator.Dic.Settings).Command.Execute(null);
            await Ui.WaitFor(() => app.CurrentPage() is SettingsPage);
            return (SettingsPage)app.CurrentPage();
        }

        /// <summary>
        /// Returns null when no dialog is shown or when the current dialog is of another type, so
        /// it can serve as a wait condition.
        /// </summary>
        private static T Dialog<T>(DaguContentPage page) where T : class => page.PopupPresenter.CurrentDialog as T;

        /// <summary>
        /// Waits for an alert to appear, then answers it with the given button.
        /// </summary>
        private static async Task Answer(DaguContentPage page, DialogButtonBar.BUTTON button)
        {
            await Ui.WaitFor(() => Dialog<AlertDialog>(page) != null);
            Dialog<AlertDialog>(page).DialogButton.Click(button);
        }

        /// <summary>
        /// Opens the settings page's info menu and picks the entry with that text.
        /// </summary>
        private static async Task ChooseInfo(SettingsPage page, string entry)
        {
            // ToolsCommand opens a ChoiceDialog. The entry is chosen by its exact text, and Single
            // throws if the text is missing or repeated.
            page.ToolsCommand.Execute(null);
            await Ui.WaitFor(() => Dialog<ChoiceDialog>(page) != null);
            var menu = Dialog<ChoiceDialog>(page);
            menu.Choose(menu.Choices.Single(c => c.Entry == entry));
        }

        /// <summary>
        /// A null Source gives null, while a Source of any type other than HtmlWebViewSource throws
        /// on the cast.
        /// </summary>
        private static string Html(WebView view) => ((HtmlWebViewSource)view.Source)?.Html;

        [Fact]
        public Task FifthTapOnTheVersionTurnsDebugModeOnAndTenthOff() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                var page = await OpenSettings(app);
                // The version label is the only label on the page with a gesture recognizer.
                var version = page.Find<Label>().Single(l => l.GestureRecognizers.Any());
                var tap = (TapGestureRecognizer)version.GestureRecognizers.Single();

                // Four taps show no dialog. The fifth asks, and the positive answer adds " DEBUG"
                // to the label and sets GlobalConfig.DEBUG.
                for (int i = 0; i < 4; i++) tap.SendTapped(version);
                Assert.Null(page.PopupPresenter.CurrentDialog);
                tap.SendTapped(version);
                await Answer(page, DialogButtonBar.BUTTON.POSITIVE);
                await Ui.WaitFor(() => version.Text.EndsWith(" DEBUG"));
                Assert.True(GlobalConfig.DEBUG);

                // Five more taps, the tenth in all, ask again. The positive answer restores the
                // plain version text and clears DEBUG.
                for (int i = 0; i < 5; i++) tap.SendTapped(version);
                await Answer(page, DialogButtonBar.BUTTON.POSITIVE);
                await Ui.WaitFor(() => version.Text == App.HR_VERSION);
                Assert.False(GlobalConfig.DEBUG);
            }
        });

        [Fact]
        public Task ResetRemovesEveryAccountAndReturnsToTheConnectionPage() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                // A second account is added, and both database paths are kept, because the
                // contexts are dropped by the reset.
                var second = XamarinContext.CreateContext(null);
                second.Config.URL = server.Url;
                second.Config.LOGIN = "demo";
                second.Config.PASSWORD = "demo";
                GlobalConfig.ContextList.Add(second);
                var databases = new[] { ctx, second }.Select(c => c.FileHelper.DatabaseFilePath).ToList();
                var page = await OpenSettings(app);

                // The reset shows two alerts in turn. The first is answered with the negative
                // button and the second with the positive one, and the test still expects both
                // accounts and their database files to be gone.
                page.Find<Button>().Single(b => b.Text == Translator.Dic.ResetApp).Click();
                await Answer(page, DialogButtonBar.BUTTON.NEGATIVE);
                await Answer(page, DialogButtonBar.BUTTON.POSITIVE);
                await Ui.WaitFor(() => app.CurrentPage() is SettingsPageConnection);

                Assert.DoesNotContain(GlobalConfig.ContextList, c => c == ctx || c == second);
                Assert.All(databases, db => Assert.False(File.Exists(db)));
                // The last login stays "demo" after the reset.
                Assert.Equal("demo", GlobalConfig.LAST_LOGIN);
            }
        });

        [Fact]
        public Task SyncLogShowsTheLogOfTheLastSync() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var page = await OpenSettings(app);

                // The sync log shows the synced dataset names, and its single button is hidden.
                await ChooseInfo(page, Translator.Dic.SynchronizationLog);
                await Ui.WaitFor(() => app.CurrentPage() is LogPage);
                var log = (LogPage)app.CurrentPage();

                var view = log.Find<WebView>().Single();
                Assert.Contains("Datasets: Customers", Html(view));
                Assert.False(log.Find<Button>().Single().IsVisible);
            }
        });

        [Fact]
        public Task DebugLogShowsALoggedLineAndIsClearedOnlyOnConfirm() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                // Debug mode is switched on first, so that the info menu offers the "Debug" entry.
                GlobalConfig.DEBUG = true;
                var page = await OpenSettings(app);
                await ChooseInfo(page, "Debug");
                await Ui.WaitFor(() => app.CurrentPage() is DebugMenuPage);
                var menu = app.CurrentPage().Find<ListView>().Single();
                // A GUID makes the line unique, so it cannot match older log text.
                var line = "settings test line " + Guid.NewGuid();
                Log.Info(LOG_CHANNEL.UI, line);
                // Taps the row whose MasterPageItem title is the log entry, found by its index in
                // ItemsSource.
                menu.NotifyRowTapped(((System.Collections.IEnumerable)menu.ItemsSource).Cast<MasterPageItem>().ToList().FindIndex(i => i.Title == Translator.Dic.Log));
                await Ui.WaitFor(() => app.CurrentPage() is LogPage);
                var log = (LogPage)app.CurrentPage();
                var view = log.Find<WebView>().Single();
                // The log page's HTML arrives later, so the test waits for the line to appear.
                await Ui.WaitFor(() => Html(view)?.Contains(line) == true);

                var delete = log.Find<Button>().Single();
                delete.Click();
                // Answering no keeps the line in the log text.
                await Answer(log, DialogButtonBar.BUTTON.NEGATIVE);
                Assert.Contains(line, await ((PrinozaLog)Log.Current).MakeText());
                delete.Click();
                await Answer(log, DialogButtonBar.BUTTON.POSITIVE);

                // After yes, the view is either hidden or no longer shows the line, and the log
                // text no longer holds it.
                await Ui.WaitFor(() => !view.IsVisible || !Html(view).Contains(line));
                Assert.DoesNotContain(line, await ((PrinozaLog)Log.Current).MakeText());
            }
        });

        [Fact]
        public Task RichEditorOpensWithTheFieldValueAndSavingWritesItsHtmlToTheEntry() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                // The value holds an apostrophe, an ampersand and double quotes, which must
                // survive the sync, the editor and saving unchanged.
                server.State.SetValue("1001", 108, "O'Neill & Sons: \"key account\"");
                await app.Sync();
                var query = await app.OpenTile("Customers");
                await Ui.WaitFor(() => query.Presenter.GetEntry(0) != null);
                // Searches rows 0 to 3 for element "1001". First throws if no row matches.
                long position = Enumerable.Range(0, 4).First(i => query.Presenter.GetEntry(i).ElementId == "1001");
                var form = await query.OpenEntryAsync(position);
                await form.Loaded;

                // Uses the visible edit icon of the NOTES field.
                form.FindField("NOTES").Find<SvgButton>().Single(b => b.IsVisible && b.Source == "fa-edit").SendClicked();
                await Ui.WaitFor(() => app.CurrentPage() is RichEditorPage page && page.Find<HtmlEditor>().Any());
                var editor = (RichEditorPage)app.CurrentPage();
                var html = editor.Find<HtmlEditor>().Single();
                // Waits until the editor returns the raw value unchanged.
                await Ui.WaitFor(() => html.GetHtml().Result == "O'Neill & Sons: \"key account\"");

                // In C#, "\\'" becomes \' inside the JavaScript string, so setHtmlData receives
                // O'Neill with a bold tag. The double quotes need no escape inside the
                // single-quoted string.
                await editor.Find<WebViewer>().Single().EvaluateJavascript("setHtmlData('<b>O\\'Neill</b> & Sons: \"key account\"');");
                // Save returns to the form and writes the editor's HTML into the entry's NOTES
                // value.
                editor.ToolbarItems.Single(t => t.Text == Translator.Dic.Save).Command.Execute(null);
                await Ui.WaitFor(() => app.CurrentPage() == form);

                Assert.Equal("<b>O'Neill</b> & Sons: \"key account\"", form.Entry["NOTES"]);
            }
        });
    }
}
