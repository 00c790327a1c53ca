/*
 * Runs the index mask form against a connected account after a sync. Each test opens a dashboard
 * tile and its query page, then opens an existing row or creates an entry through the Form helper.
 * Text is typed through the Type helper, and icon buttons are found by their source. The checks
 * cover shown values, rules on loading and on change, refused and accepted saves, the local queue
 * and the server's number, lookup, multi values and the date dialog. Values are read back from the
 * field views, from form.Entry and from the offline storage table.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Elnevik;
using Elnevik.Navigation;
using Elnevik.UI;
using Elnevik.UI.Dashboard;
using Elnevik.UI.PopupDialogs;
using Elnevik.UI.PopupDialogs.CreateDialog;
using Elnevik.UI.UIValueFields;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The index mask form after a sync, reached from a dashboard tile and its query page:
    /// values, rules, saving, lookup, multi values and the date dialog.
    /// </summary>
    [Collection("app")]
    public class FormTests
    {
        /// <summary>
        /// Taps the tile, then opens the row's entry (row null: creates one) in the form.
        /// </summary>
        private static async Task<IndexFormPage> Form(App app, string tile, long? row = null)
        {
            // The query page fills its rows later, so the helper waits for the requested row. For
            // a new entry it waits for row 0.
            var query = await app.OpenTile(tile);
            await Ui.WaitFor(() => query.Presenter.GetEntry(row ?? 0) != null);
            // A new entry uses the mask's only create option, without a file. An existing row is
            // opened by its position in the query.
            var form = row == null ? await query.CreateEntryAsync(query.GetCreateEntries().Single(), INDEX_MODE.CREATE_WITHOUT_FILE)
                : await query.OpenEntryAsync(row.Value);
            // Callers get the form only after Loaded completes, so field values are in place.
            await form.Loaded;
            return form;
        }

        private static void Type(IndexFormPage form, string field, string text)
        {
            // The cast requires a text field, and it throws for any other field type.
            var entry = ((UITextMaskValueField)form.FindField(field).ValueField).Entry;
            entry.Text = text;
            // The value is passed into the form through FinalizeInput after Text is set.
            entry.FinalizeInput();
        }

        /// <summary>
        /// Takes the first SvgButton whose source is the icon name and throws if none matches.
        /// </summary>
        private static SvgButton Button(Element view, string icon) => view.Find<SvgButton>().First(b => b.Source == icon);

        [Fact]
        public Task OpeningAnEntryShowsItsValuesAndRunsTheRulesOfLoading() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "Customers", 0);

                Assert.Equal("Alpha Logistics", form.FindField("NAME").Value);
                Assert.Equal("Hamburg", form.FindField("CITY").Value);
                Assert.Equal(true, form.FindField("ACTIVE").Value);
                // The date field's Value is compared as a DateTime, not as text.
                Assert.Equal(new DateTime(2019, 3, 1), form.FindField("CUSTOMER_SINCE").Value);

                await form.CloseAsync();
                var query = (QueryPage)app.CurrentPage();
                // After closing the form, the query page is current again. Row 3 is opened next,
                // and the rules run on loading are expected to show an alert about the inactive
                // customer.
                await Ui.WaitFor(() => query.Presenter.GetEntry(3) != null);
                var inactive = await query.OpenEntryAsync(3);
                await inactive.Loaded;
                var alert = Assert.IsType<AlertDialog>(inactive.PopupPresenter.CurrentDialog);
                Assert.Contains(alert.Find<Label>(), l => l.Text?.StartsWith("This customer is inactive.") == true);
            }
        });

        [Fact]
        public Task CheckingTheWatchedFieldAppliesTheRuleActions() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "All orders");

                ((UIBooleanMaskValueField)form.FindField("DONE").ValueField).CheckBox.IsChecked = true;

                // Rules run after the check box changes, so the test waits until STATUS reads
                // "done" and HOURS is required. Calling Equals on the literal keeps a null Value
                // from throwing.
                await Ui.WaitFor(() => "done".Equals(form.FindField("STATUS").Value) && form.FindField("HOURS").Required);
                // The rule writes into the entry as well, not only into the field view.
                Assert.Equal("done", form.Entry["STATUS"]);
            }
        });

        [Fact]
        public Task CreateDialogEnablesOnlyTheOptionsTheMaskAllows() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var query = await app.OpenTile("Customers");

                // The Create toolbar command opens EmbCreateDialog. Of its SvgButtons, only the
                // plain create icon may be enabled.
                query.ToolbarItems.Single(t => t.Text == Translator.Dic.Create).Command.Execute(null);
                await Ui.WaitFor(() => query.PopupPresenter.CurrentDialog is EmbCreateDialog);

                var enabled = ((EmbCreateDialog)query.PopupPresenter.CurrentDialog).Find<SvgButton>().Where(b => b.IsEnabled).Select(b => b.Source);
                Assert.Equal(new[] { "fa-plus" }, enabled);
            }
        });

        [Fact]
        public Task SavingWithoutRequiredNameIsRefusedAndStoresNothing() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "Customers");
                // Only CITY is filled, so the required NAME stays empty.
                Type(form, "CITY", "Bremen");

                Assert.False(await form.Save());

                // The hint joins the mandatory-fields text and the field's label with a space.
                Assert.Contains(Translator.Dic.PleaseFillMandatoryFields + " Name", form.Form.Hints);
                // The table still holds 4 rows and no local entry is queued, so the refused save
                // wrote nothing.
                Assert.Equal(4, EcmIndexDefinition.QueryByRemoteId(ctx, 1).ToStorageTable().Count());
                Assert.Empty(EcmLocalEntry.QueryAll(ctx));
            }
        });

        [Fact]
        public Task NewEntryIsStoredQueuedAndGetsTheServersNumberOnSync() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "Customers");
                Type(form, "NAME", "Zeta Tools");
                ctx.SetOnlineMode(false); // the upload waits for the sync

                // Offline, the save stores the row locally under the form's ElementId and queues
                // one local entry.
                Assert.True(await form.Save());
                var table = EcmIndexDefinition.QueryByRemoteId(ctx, 1).ToStorageTable();
                Assert.Equal("Zeta Tools", table.QueryById(form.Entry.ElementId)["NAME"]);
                Assert.Single(EcmLocalEntry.QueryAll(ctx));

                ctx.SetOnlineMode(true);
                Assert.True(await app.Sync());
                // After the sync, the server holds the element, found by its name value. Field 101
                // carries the server's number "5", the local CUSTOMER_NO reads 5 as a number, and
                // the queue is empty.
                var stored = server.State.ElementsOf(1).Single(e => e.Values.ContainsValue("Zeta Tools"));
                Assert.Equal("5", server.State.GetValue(stored.ElementId, 101));
                Assert.Equal(5L, Convert.ToInt64(table.QueryById(stored.ElementId)["CUSTOMER_NO"]));
                Assert.Empty(EcmLocalEntry.QueryAll(ctx));
            }
        });

        [Fact]
        public Task ChoosingAnActiveCustomerInTheLookupFillsItsCity() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "All orders");

                ((UITextMaskValueField)form.FindField("CUSTOMER_NO").ValueField).Entry.InvokeLookupClicked(null, EventArgs.Empty);
                await Ui.WaitFor(() => app.CurrentPage() is LookupPage);
                var lookup = (LookupPage)app.CurrentPage();
                await lookup.Loaded;
                Assert.DoesNotContain(lookup.Items, i => i.Text == "Dreher Metalworks"); // inactive
                // Choosing a customer closes the lookup. The form gets the number "2", and
                // CUSTOMER_CITY fills in both the field and the entry.
                await lookup.SelectAsync(lookup.Items.Single(i => i.Text == "Bergmann Construction").Entry);

                await Ui.WaitFor(() => "Munich".Equals(form.FindField("CUSTOMER_CITY").Value));
                Assert.Equal("2", form.FindField("CUSTOMER_NO").Value);
                Assert.Equal("Munich", form.Entry["CUSTOMER_CITY"]);
                Assert.Same(form, app.CurrentPage());
            }
        });

        [Fact]
        public Task MultiValueDialogStoresTheJoinedValues() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "Customers");
                Type(form, "NAME", "Zeta Tools");

                // The CONTACTS field's list icon opens a MultiValueDialog that holds one text
                // editor.
                Button(form.FindField("CONTACTS"), "fa-list-ul").SendClicked();
                var dialog = Assert.IsType<MultiValueDialog>(form.PopupPresenter.CurrentDialog);
                var editor = dialog.Find<PrinozaEntry>().Single();
                editor.Text = "Anna";
                // The plus button adds "Anna" as the first value.
                Button(dialog, "fa-plus").SendClicked();
                editor.Text = "Ben"; // typed, not added: OK takes it along
                dialog.Find<DialogButtonBar>().Single().Click(DialogButtonBar.BUTTON.OK);

                // Values are joined with ';'. The same text is saved into the CONTACTS column of
                // the row found by its name.
                Assert.Equal("Anna;Ben", form.FindField("CONTACTS").Value);
                Assert.True(await form.Save());
                var table = EcmIndexDefinition.QueryByRemoteId(ctx, 1).ToStorageTable();
                Assert.Equal("Anna;Ben", table.QueryBy("NAME", "Zeta Tools").Single()["CONTACTS"]);
            }
        });

        [Fact]
        public Task DateDialogReturnsThePickedDate() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx) = await Ui.StartConnected();
            using (server)
            {
                Assert.True(await app.Sync());
                var form = await Form(app, "All orders", 0);
                var field = (UIDateTimeMaskValueField)form.FindField("DUE_DATE").ValueField;
                // Builds day 15 of the field's month and then adds one month. Using day 15 means
                // the day exists in every month, and AddMonths carries December into January of
                // the next year.
                var picked = new DateTime(((DateTime)field.Value).Year, ((DateTime)field.Value).Month, 15).AddMonths(1);

                field.PickerButton.SendClicked();
                var dialog = Assert.IsType<DateTimeDialog>(form.PopupPresenter.CurrentDialog);
                // The right chevron moves the calendar forward one month, matching the AddMonths
                // above.
                Button(dialog, "fa-chevron-square-right").SendClicked();
                // Taps the last label that reads "15"; the test expects it to be the 15th of the
                // shown month.
                var day = dialog.Find<Label>().Last(l => l.Text == "15");
                ((TapGestureRecognizer)day.GestureRecognizers.Single()).SendTapped(day);
                dialog.DialogButton.Click(DialogButtonBar.BUTTON.OK);

                // After OK, both the field and the entry hold the picked date.
                Assert.Equal(picked, field.Value);
                Assert.Equal(picked, form.Entry["DUE_DATE"]);
            }
        });
    }
}
