using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EcmServerStub;
using Elnevik.Navigation;
using Elnevik.UI.GlobalFilter;
using Elnevik.UI.PopupDialogs;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Login and sync against the server stand-in, from the app's connection page and dashboard.
    /// </summary>
    [Collection("app")]
    public class SyncTests
    {
        /// <summary>
        /// The page's error is taken to be the last visible red label; null while none is shown,
        /// which is what the first wait polls for.
        /// </summary>
        private static string ConnectionMessage(SettingsPageConnection page)
        {
            return page.Find<Label>().LastOrDefault(l => l.IsVisible && l.TextColor == Color.Red)?.Text;
        }

        /// <summary>
        /// A wrong password yields the InvalidAccessData text, and after four failed attempts in
        /// all even the right password is refused with a lock message.
        /// </summary>
        [Fact]
        public Task WrongPasswordShowsBadCredentialsAndRepeatedFailuresLockTheUser() => Ui.OnMainThread(async () =>
        {
            using var server = new EcmServer(EcmServer.DefaultDataFolder);
            server.Start();
            // A fresh app opens on the connection page, so the cast holds.
            var page = (SettingsPageConnection)Ui.StartApp().CurrentPage();

            page.Connect(server.Url, "demo", "wrong");
            // Connecting runs asynchronously, so the test polls until the error label appears
            // before comparing its text.
            await Ui.WaitFor(() => ConnectionMessage(page) != null);
            Assert.Equal(Translator.Dic.InvalidAccessData, ConnectionMessage(page));

            // The button becoming enabled again is taken as the end of each attempt; without the
            // wait the next Connect would overlap the running one.
            for (int i = 0; i < 3; i++)
            {
                page.Connect(server.Url, "demo", "wrong" + i);
                await Ui.WaitFor(() => page.Find<Button>().Single().IsEnabled);
            }
            // Correct credentials now, yet the lock from the earlier failures must still win.
            page.Connect(server.Url, "demo", "demo");
            await Ui.WaitFor(() => page.Find<Button>().Single().IsEnabled);
            Assert.Contains("is locked", ConnectionMessage(page));
            // The connection page is still on top of the stack, so no login happened.
            Assert.IsType<SettingsPageConnection>(page.Navigation.NavigationStack.Last());
        });

        [Fact]
        public Task FirstSyncStoresEverythingAndSecondFetchesOnlyTheChange() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                // The first sync must download definitions, masks, dashboard items, the global
                // filter, user parameters, entries and files.
                Assert.True(await app.Sync());

                // These counts come from the stub's default data folder: 2 index definitions, 4
                // client masks and 1 global filter.
                Assert.Equal(2, EcmIndexDefinition.QueryAll(ctx).Count);
                Assert.Equal(4, EcmClientMask.QueryAll(ctx).Count);
                Assert.NotEmpty(EcmClientMaskDashboardItem.QueryAll(ctx));
                Assert.Single(EcmGlobalFilter.QueryAll(ctx));
                Assert.NotEmpty(EcmUserParam.QueryAll(ctx));
                // Definition with remote id 1 is opened as a local storage table; the 4 rows come
                // from the server data.
                var customers = EcmIndexDefinition.QueryByRemoteId(ctx, 1).ToStorageTable();
                Assert.Equal(4, customers.Count());
                var file = EcmClientFileInfo.QueryAll(ctx).Single(f => f.elementId == "2001");
                // The file stored for element 2001 must be byte-identical to the one the server
                // holds.
                Assert.Equal(server.State.FindElement("2001").Files.Single().Data, File.ReadAllBytes(file.AbsolutePath));
                Assert.Contains("Datasets: Customers", File.ReadAllText(SyncLogPage.GetFilePath(ctx)));

                // Field 103 of element 1001 is changed on the server only; the check below expects
                // it to surface as the CITY column.
                server.State.SetValue("1001", 103, "Hamburg");
                // Requests are counted now so that only those of the second sync are inspected.
                int before = server.State.RequestsSnapshot().Count;
                Assert.True(await app.Sync());

                Assert.Equal("Hamburg", customers.QueryById("1001")["CITY"]);
                // An unchanged file must not be fetched again: no GetFileData request after the
                // snapshot.
                Assert.DoesNotContain(server.State.RequestsSnapshot().Skip(before), r => r.Op == "GetFileData");
            }
        });

        /// <summary>
        /// An entry inserted locally with an attached file must be created on the server and lose
        /// its local queue record.
        /// </summary>
        [Fact]
        public Task EntrySavedOfflineWithFileIsUploadedOnSync() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                await app.Sync();
                var table = EcmIndexDefinition.QueryByRemoteId(ctx, 1).ToStorageTable();
                var entry = new SelriVex.Storage.Entry(table, false);
                entry["NAME"] = "Offline Ltd";
                await table.InsertLocalAsync(entry);
                // The temp path is read before elementId and definitionId are set; the file then
                // moves to the path CreateFilePath gives for the updated record, and Insert stores
                // that record.
                var file = await DocumentFile.CreateTempFile(ctx, "note.txt", new byte[] { 1, 2, 3 });
                var temp = DocumentFile.GetFilePath(file);
                file.elementId = entry.ElementId;
                file.definitionId = 1;
                File.Move(temp, DocumentFile.CreateFilePath(file));
                file.Insert();

                Assert.True(await app.Sync());

                // An empty local-entry queue shows that every queued change was sent.
                Assert.Empty(EcmLocalEntry.QueryAll(ctx));
                // The server assigns the element id, so the new element is found by its NAME
                // value.
                var stored = server.State.ElementsOf(1).Single(e => e.Values.ContainsValue("Offline Ltd"));
                var local = table.QueryById(stored.ElementId);
                // The local row must carry the server's value of field 101 as CUSTOMER_NO, so the
                // sync wrote the server's result back.
                Assert.Equal(server.State.GetValue(stored.ElementId, 101), local["CUSTOMER_NO"].ToString());
                Assert.Equal(new byte[] { 1, 2, 3 }, server.State.UploadsSnapshot().Single().Data);
            }
        });

        [Fact]
        public Task NewAndEditedEntriesQueuedOfflineBothReachTheServerInOneSync() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                await app.Sync();
                // In offline mode the insert and the edit are only queued locally.
                ctx.SetOnlineMode(false);
                var table = EcmIndexDefinition.QueryByRemoteId(ctx, 1).ToStorageTable();
                var entry = new SelriVex.Storage.Entry(table, false);
                entry["NAME"] = "Queued Ltd";
                await table.InsertLocalAsync(entry);
                var edited = table.QueryById("1001");
                edited["CITY"] = "Hamburg";
                edited.ApplyChanges();
                table.Update(edited);
                // Back online before syncing; otherwise the sync would stop at the offline
                // message, as the last test shows.
                ctx.SetOnlineMode(true);

                Assert.True(await app.Sync());

                Assert.Empty(EcmLocalEntry.QueryAll(ctx));
                Assert.Equal("Hamburg", server.State.GetValue("1001", 103));
                Assert.Contains(server.State.ElementsOf(1), e => e.Values.ContainsValue("Queued Ltd"));
            }
        });

        [Fact]
        public Task SyncedAccountWithAGlobalFilterChoiceStartsAgainOnTheDashboard() => Ui.OnMainThread(async () =>
        {
            // An own data folder lets the second process open the same account data.
            var folder = Accounts.NewDataFolder();
            var (server, app, ctx) = await Ui.StartConnected(folder);
            using (server)
            {
                Assert.True(await app.Sync());
                var filter = MainPage.Current.Find<GlobalFilterView>().Single();
                // More than one choice means the filter's choices have loaded.
                await Ui.WaitFor(() => filter.Presenter.Field1Choices.Count > 1);
                filter.Field1Combo.Select(filter.Presenter.Field1Choices.Single(c => c.Label == "Alpha Logistics"));
                // The chosen value must be in the config before the restart, or the new process
                // could not see it.
                await Ui.WaitFor(() => ctx.Config.LASTGLOBALFILTERFIELD1CHOICEVALUE != null);

                // A new process, as the device starts the app again.
                var host = Process.Start(new ProcessStartInfo("dotnet", new[] { typeof(Host.Program).Assembly.Location, folder }) { RedirectStandardOutput = true });
                // Reading all output before waiting for exit keeps the child from blocking on a
                // full output pipe.
                var output = await host.StandardOutput.ReadToEndAsync();
                await host.WaitForExitAsync();

                Assert.Equal(0, host.ExitCode);
                // The host prints the type of its first page; MainPage means the dashboard rather
                // than the connection page.
                Assert.Contains("First page: " + typeof(MainPage).FullName, output);
            }
        });

        [Fact]
        public Task SyncWithATokenTheServerNoLongerKnowsLogsInAgainWithoutErrors() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                // The server forgets every issued token, so the next sync must log in again and
                // still report no error.
                server.State.ExpireTokens();

                Assert.True(await app.Sync());
            }
        });

        [Fact]
        public Task SyncInOfflineModeShowsTheOfflineMessage() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                ctx.SetOnlineMode(false);
                var main = MainPage.Current;
                // The task is not awaited yet: the alert is read without any wait, so it must
                // already be showing when SyncAsync returns.
                var sync = main.SyncAsync();

                var alert = (AlertDialog)main.PopupPresenter.CurrentDialog;
                Assert.Contains(Translator.Dic.YouAreInOfflineMode, alert.Find<Label>().Select(l => l.Text));
                alert.DialogButton.Click(DialogButtonBar.BUTTON.POSITIVE);
                // Confirming the offline alert ends the sync with false.
                Assert.False(await sync);
            }
        });
    }
}
