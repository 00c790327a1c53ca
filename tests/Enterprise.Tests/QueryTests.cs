/*
 * Drives the app end to end through its pages: each test starts it connected to an EcmServer,
 * syncs, then opens dashboard tiles, dialogs and scanned commands, and compares the list rows it
 * builds with expected data. The helpers chain: StartSynced gives a synced app, OpenTile
 * navigates, and Loaded waits for the popup to close and for the query load before Rows reads the
 * cells as pipe-joined strings. Dialogs are found by polling the page's PopupPresenter. Scanned
 * codes and push data reach the host through environment variables that are set only around the
 * call that reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using EcmServerStub;
using Elnevik;
using Elnevik.Navigation;
using Elnevik.Tools;
using Elnevik.UI;
using Elnevik.UI.Dashboard;
using Elnevik.UI.GlobalFilter;
using Elnevik.UI.PopupDialogs;
using Elnevik.UI.PopupMenu;
using Elnevik.UI.QueryMask;
using SelriVex.Tools.Commands;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// From the dashboard to the query list, after a sync from the server stand-in: tiles, sort,
    /// filters, the global filter, element actions and the commands of scanned codes.
    /// </summary>
    [Collection("app")]
    public class QueryTests
    {
        /// <summary>
        /// The rows of the Customers query (NAME ascending), cells in column order.
        /// </summary>
        private static readonly string[] Customers = { "Alpha Logistics|Hamburg|Active: Yes", "Bergmann Construction|Munich|Active: Yes", "Cordes Clinics|Berlin|Active: Yes", "Dreher Metalworks|Stuttgart|Active: No" };

        /// <summary>
        /// Each test owns the returned server and disposes it in its using block; a failed sync is
        /// asserted here because the tiles would otherwise have no rows.
        /// </summary>
        private static async Task<(EcmServer server, App app)> StartSynced()
        {
            // The third element of the tuple from StartConnected is not needed here and is
            // discarded.
            var (server, app, _) = await Ui.StartConnected();
            Assert.True(await app.Sync());
            return (server, app);
        }

        private static async Task<QueryPage> OpenTile(App app, string title)
        {
            return await Loaded(await app.OpenTile(title));
        }

        private static async Task<QueryPage> Loaded(QueryPage page)
        {
            // The popup is waited out first, then the load task, so the rows are read only after
            // both have finished.
            await Ui.WaitFor(() => page.PopupPresenter.CurrentDialog == null);
            await page.QueryView.LoadingTask;
            return page;
        }

        /// <summary>
        /// The views of a list's rows as the list builds them.
        /// </summary>
        private static List<T> Cells<T>(Element root) where T : View
        {
            // Only the first ListView under root is used; each templated item from 0 to Count-1 is
            // cast to ViewCell and its View to T, so a template that yields another view type
            // throws.
            var list = root.Find<ListView>().First();
            return Enumerable.Range(0, list.TemplatedItems.Count).Select(i => (T)((ViewCell)list.TemplatedItems[i]).View).ToList();
        }

        /// <summary>
        /// A row with the cells "Alpha Logistics", "Hamburg" and "Active: Yes" becomes "Alpha
        /// Logistics|Hamburg|Active: Yes", the form used in Customers.
        /// </summary>
        private static List<string> Rows(QueryPage page) => Cells<QueryMaskEntryView>(page.QueryView).Select(r => string.Join("|", r.CellTexts)).ToList();

        /// <summary>
        /// The first cell of each row, e.g. "3" for order 3.
        /// </summary>
        private static IEnumerable<string> Numbers(QueryPage page) => Rows(page).Select(r => r.Split('|')[0]);

        /// <summary>
        /// Single throws unless exactly one toolbar item has this text; the command runs with a
        /// null parameter.
        /// </summary>
        private static void Press(Page page, string text) => page.ToolbarItems.Single(t => t.Text == text).Command.Execute(null);

        private static async Task<View> Dialog(DaguContentPage page)
        {
            await Ui.WaitFor(() => page.PopupPresenter.CurrentDialog != null);
            return (View)page.PopupPresenter.CurrentDialog;
        }

        [Fact]
        public Task CustomerTileListsTheServersEntriesInColumnOrderAndSortReversesThem() => Ui.OnMainThread(async () =>
        {
            var (server, app) = await StartSynced();
            using (server)
            {
                var page = await OpenTile(app, "Customers");
                Assert.Equal(Customers, Rows(page));

                // The sort dialog lists one row per column; the row labelled "Name" gets its
                // descending button pressed, and Loaded waits for the reload before the reversed
                // rows are compared.
                Press(page, Translator.Dic.Sorting);
                var name = Cells<StackLayout>(await Dialog(page)).Single(c => c.Find<Label>().First().Text == "Name");
                name.Find<SvgButton>().Single(b => b.Source == "fa-angle-down").SendClicked();
                Assert.Equal(Customers.Reverse(), Rows(await Loaded(page)));

                // a load that ends before the main thread has shown the spinner leaves it hidden
                page.QueryView.Loading = true;
                page.QueryView.Loading = false;
                // One yield gives the main thread a turn, so a pending change of the spinner has
                // run before its visibility is checked.
                await Task.Yield();
                Assert.False(page.QueryView.Find<ActivityIndicator>().Single().IsVisible);
            }
        });

        [Fact]
        public Task CustomFilterNarrowsTheListAndTheStandardFilterCanBeSwitchedOff() => Ui.OnMainThread(async () =>
        {
            var (server, app) = await StartSynced();
            using (server)
            {
                var page = await OpenTile(app, "All orders");
                // The mask opens with its standard filter on, so only orders 3, 1 and 4 show.
                Assert.Equal(new[] { "3", "1", "4" }, Numbers(page));

                Press(page, Translator.Dic.Filter);
                var dialog = await Dialog(page);
                var standard = Cells<StackLayout>(dialog).Single(c => c.Find<Label>().First().Text == "Open orders");
                ((TapGestureRecognizer)standard.GestureRecognizers.Single()).SendTapped(standard);
                // The plus button opens the filter editor as the app's current page.
                dialog.Find<SvgButton>().Single(b => b.Source == "fa-plus").SendClicked();
                var editor = (FilterEditorPage)app.CurrentPage();
                editor.FilterName = "Customer 1";
                editor.Find<Picker>().First().SelectedIndex = 2;
                editor.Find<Xamarin.Forms.Entry>().Last().Text = "1";
                Press(editor, Translator.Dic.Save);
                // Saving pops the editor, which brings the query page back as the current page.
                await Ui.WaitFor(() => app.CurrentPage() == page);
                // The positive button closes the filter dialog and applies both changes at once:
                // standard filter off, the new custom filter on, leaving orders 1 and 2.
                dialog.Find<DialogButtonBar>().Single().Click(DialogButtonBar.BUTTON.POSITIVE);
                Assert.Equal(new[] { "1", "2" }, Numbers(await Loaded(page)));

                // saved with the mask: the list opens with it again, the standard filter back on
                await page.Navigation.PopAsync();
                // Reopened, the custom filter and the standard filter both apply, and only order 1
                // passes them.
                Assert.Equal(new[] { "1" }, Numbers(await OpenTile(app, "All orders")));
            }
        });

        /// <summary>
        /// Opens the actions of order 1 and picks "Put on hold", which asks for a comment.
        /// </summary>
        private static async Task<CommentDialog> PutOrderOnHold(QueryPage page)
        {
            // The action button of the row whose first cell is "1" opens that element's action
            // menu.
            Cells<QueryMaskEntryView>(page.QueryView).Single(r => r.CellTexts.First() == "1").InvokeActionButtonClicked();
            // Looked up again on each poll, because the menu may not be shown yet; it yields null
            // until the entry exists.
            PopupMenuEntryView Entry() => (page.PopupPresenter.CurrentDialog as View)?.Find<PopupMenuEntryView>().SingleOrDefault(e => e.Text == "Put on hold");
            await Ui.WaitFor(() => Entry() != null);
            Entry().InvokeClicked();
            await Ui.WaitFor(() => page.PopupPresenter.CurrentDialog is CommentDialog);
            return (CommentDialog)page.PopupPresenter.CurrentDialog;
        }

        [Fact]
        public Task ElementActionChangesTheValueOnTheServerOnlyWithTheComment() => Ui.OnMainThread(async () =>
        {
            var (server, app) = await StartSynced();
            using (server)
            {
                var page = await OpenTile(app, "Open orders");
                (await PutOrderOnHold(page)).DialogButton.Click(DialogButtonBar.BUTTON.CANCEL);
                // Cancelling the comment starts nothing: an alert reports it, and the server's
                // list of executed actions stays empty.
                await Ui.WaitFor(() => page.PopupPresenter.CurrentDialog is AlertDialog);
                var alert = (AlertDialog)page.PopupPresenter.CurrentDialog;
                Assert.Contains(Translator.Dic.ActionNotStarted, alert.Find<Label>().Select(l => l.Text));
                alert.DialogButton.Click(DialogButtonBar.BUTTON.POSITIVE);
                Assert.Empty(server.State.ExecutedActionsSnapshot());

                var comment = await PutOrderOnHold(page);
                comment.Text = "waiting for parts";
                comment.DialogButton.Click(DialogButtonBar.BUTTON.OK);
                // Polls the server's stored value of element 2001, field 204, until the action has
                // written "on hold".
                await Ui.WaitFor(() => server.State.GetValue("2001", 204) == "on hold");
                Assert.Equal("waiting for parts", server.State.ExecutedActionsSnapshot().Single().Comment);
            }
        });

        [Fact]
        public Task GlobalFilterNarrowsTwoMasksAtOnce() => Ui.OnMainThread(async () =>
        {
            var (server, app) = await StartSynced();
            using (server)
            {
                var main = MainPage.Current;
                // Reads the count shown on the dashboard tile with this title.
                long Count(string title) => main.Find<DashboardTileView>().Single(t => t.Title == title).Count;
                await Ui.WaitFor(() => Count("Customers") == 4 && Count("All orders") == 3);
                var filter = main.Find<GlobalFilterView>().Single();
                // The combo is used only once it holds more than one choice.
                await Ui.WaitFor(() => filter.Presenter.Field1Choices.Count > 1);

                // OpenAsync completes only after a choice, so it is awaited after the dialog has
                // been found and a choice made.
                var choose = filter.Field1Combo.OpenAsync();
                var combo = (DaguCombo.ComboDialog)await Dialog(main);
                combo.Choose(combo.ShownChoices.Single(c => c.Label == "Alpha Logistics"));
                await choose;

                // Choosing one customer narrows both tiles to a single entry.
                await Ui.WaitFor(() => Count("Customers") == 1 && Count("All orders") == 1);
                Assert.Equal(Customers.Take(1), Rows(await OpenTile(app, "Customers")));
            }
        });

        /// <summary>
        /// A command as a QR code carries it (base64): header, IV, payload encrypted with the app's key.
        /// </summary>
        private static string Code(ACTION action, PARAMTYPE type, string value)
        {
            // The payload holds, in order, the action byte, an empty string, the int 1, the
            // parameter type byte, the value and the int 0; BinaryWriter writes strings with a
            // length prefix.
            var payload = new MemoryStream();
            using (var w = new BinaryWriter(payload)) { w.Write((byte)action); w.Write(""); w.Write(1); w.Write((byte)type); w.Write(value); w.Write(0); }
            // A new Aes instance has a random IV, so the same command encodes to a different code
            // each time.
            using var aes = Aes.Create();
            aes.Key = PrinozaCommand.AESKEY();
            // Two Int32 values in the machine's byte order, the encryption mode byte and seven
            // zero bytes make a 16-byte header.
            var header = BitConverter.GetBytes(530).Concat(BitConverter.GetBytes(3)).Append((byte)ENCRYPTION_MODE.PRINOZA_KEY).Concat(new byte[7]);
            // The result is header, then IV, then the CBC ciphertext with the default PKCS7
            // padding.
            return Convert.ToBase64String(header.Concat(aes.IV).Concat(aes.EncryptCbc(payload.ToArray(), aes.IV)).ToArray());
        }

        /// <summary>
        /// Presses the dashboard's QR button with the host's scanner reading the code.
        /// </summary>
        private static void Scan(string code)
        {
            // The variable is cleared in finally so a later press or test does not find the code.
            Environment.SetEnvironmentVariable(Host.QrScanningService.Variable, code);
            try { Press(MainPage.Current, Translator.Dic.QRScanner); }
            finally { Environment.SetEnvironmentVariable(Host.QrScanningService.Variable, null); }
        }

        [Fact]
        public Task ScannedNavigateQueryOpensTheTilesQueryAndLoginCodeAddsAnAccount() => Ui.OnMainThread(async () =>
        {
            var (server, app) = await StartSynced();
            using (server)
            {
                // Dashboard item 1262 opens a query that shows the first three customers.
                Scan(Code(ACTION.NAVIGATE_QUERY, PARAMTYPE.DASHBOARD_ITEM_ID, "1262"));
                await Ui.WaitFor(() => app.CurrentPage() is QueryPage);
                var page = await Loaded((QueryPage)app.CurrentPage());
                Assert.Equal(Customers.Take(3), Rows(page));

                await page.Navigation.PopAsync();
                var main = MainPage.Current;
                // A plain-text login code needs no encryption; it adds a second account and
                // replaces the main page.
                Scan("PRINOZA#LOGIN#url=" + server.Url + ";user=demo;password=demo");
                await Ui.WaitFor(() => MainPage.Current != main);
                Assert.Equal(2, GlobalConfig.ContextList.Count);
                Assert.Equal((server.Url, "demo"), (GlobalConfig.CurrentContext.Config.URL, GlobalConfig.CurrentContext.Config.LOGIN));
            }
        });

        [Fact]
        public Task ScannedCreateEntryOpensANewFormPlainTextShowsWrongFormatAndAnUnknownTileAsksForASync() => Ui.OnMainThread(async () =>
        {
            var (server, app) = await StartSynced();
            using (server)
            {
                // The test expects index mask 11 on the form and an empty ElementId, i.e. a new
                // entry.
                Scan(Code(ACTION.CREATE_ENTRY, PARAMTYPE.INDEX_MASK_ID, "12"));
                await Ui.WaitFor(() => app.CurrentPage() is IndexFormPage);
                var form = (IndexFormPage)app.CurrentPage();
                await form.Loaded;
                Assert.Equal(11, form.IndexMask.remoteId);
                Assert.True(string.IsNullOrEmpty(form.Entry.ElementId));

                await form.Navigation.PopAsync();
                // Text that is not a command shows an alert with WrongFormat.
                Scan("no command");
                var alert = (AlertDialog)await Dialog(MainPage.Current);
                Assert.Contains(Translator.Dic.WrongFormat, alert.Find<Label>().Select(l => l.Text));

                alert.DialogButton.Click(DialogButtonBar.BUTTON.POSITIVE);
                // The first alert must be gone, or Dialog would return it instead of the next one.
                await Ui.WaitFor(() => MainPage.Current.PopupPresenter.CurrentDialog == null);
                // An unknown dashboard item makes the app ask for a sync.
                Scan(Code(ACTION.NAVIGATE_QUERY, PARAMTYPE.DASHBOARD_ITEM_ID, "999"));
                alert = (AlertDialog)await Dialog(MainPage.Current);
                Assert.Contains(Translator.Dic.PleaseSync, alert.Find<Label>().Select(l => l.Text));
            }
        });

        [Fact]
        public Task PushTokenIsRegisteredOnSyncAndAQueryNotificationOpensTheTilesQuery() => Ui.OnMainThread(async () =>
        {
            var folder = Accounts.NewDataFolder();
            // The token is present only while the app starts, and the sync then registers it for
            // the device on the server.
            Environment.SetEnvironmentVariable(Host.PushService.TokenVariable, "push-1");
            var (server, app, _) = await Ui.StartConnected(folder);
            Environment.SetEnvironmentVariable(Host.PushService.TokenVariable, null);
            using (server)
            {
                Assert.True(await app.Sync());
                Assert.Equal("push-1", server.State.DevicesSnapshot().Single().PushToken);

                // Starting the app again in the same folder with this notification opens the query
                // of dashboard item 1262.
                Environment.SetEnvironmentVariable(Host.PushService.NotificationVariable, "action=query;dashboardItemId=1262");
                try { app = Ui.StartApp(folder); }
                finally { Environment.SetEnvironmentVariable(Host.PushService.NotificationVariable, null); }

                await Ui.WaitFor(() => app.CurrentPage() is QueryPage);
                Assert.Equal(Customers.Take(3), Rows(await Loaded((QueryPage)app.CurrentPage())));
            }
        });
    }
}
