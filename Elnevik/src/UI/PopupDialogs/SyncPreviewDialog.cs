/*
 * Builds a read-only list of the pending sync work described by a SyncPreview and lets the user
 * start or cancel it. The constructor adds rows in a fixed order: uploads of local entries, the
 * file upload count, one row for mask or definition changes, then one row per definition whose
 * data is requested. It adds a single fallback row when none of these applied, and wires the
 * button bar to Dismiss.
 */
using SelriVex.WebService;
using System.Linq;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// The sync overview: one SyncPreviewEntryView row per kind of pending change of the
    /// SyncPreview (local entries and their files, mask, definition and data changes). Synchronize
    /// closes it with true, Cancel with false.
    /// </summary>
    public class SyncPreviewDialog : DialogView<bool>
    {
        public DialogButtonBar DialogButton { get; }

        public StackLayout Rows { get; }

        public SyncPreviewDialog(SyncPreview preview)
        {
            // preview must not be null, because its properties are read below without a check.
            Rows = new StackLayout();
            if (preview.HasLocalEntries)
            {
                foreach (var definition in preview.EntryDefinitions)
                {
                    // Each pair in EntryDefinitions gives one row, showing the key's name and the
                    // value followed by a space and the Packages text.
                    Rows.Children.Add(new SyncPreviewEntryView("fa-upload", definition.Key.name, definition.Value + " " + Translator.Dic.Packages));
                }
                if (preview.FileUploads > 0)
                {
                    Rows.Children.Add(new SyncPreviewEntryView("fa-file-upload", Translator.Dic.UploadLocalEntries, preview.FileUploads.ToString()));
                }
            }
            if (preview.HasMaskChanges || preview.HasDefinitionChanges)
            {
                Rows.Children.Add(new SyncPreviewEntryView("fa-list-alt", Translator.Dic.LoadIndexdefintions, Translator.Dic.FormsLoading));
            }
            // A null UnsyncedDefinitions counts as empty, and DataChanges is read only when
            // HasOnlineData is true. Distinct, which uses the equality of EcmIndexDefinition,
            // leaves one row for a definition found in both lists.
            foreach (var definition in (preview.UnsyncedDefinitions ?? Enumerable.Empty<SelriVex.Control.EcmIndexDefinition>()).Concat(preview.HasOnlineData ? preview.DataChanges : Enumerable.Empty<SelriVex.Control.EcmIndexDefinition>()).Distinct())
            {
                Rows.Children.Add(new SyncPreviewEntryView("fa-database", definition.name, Translator.Dic.RequestDatasets));
            }
            if (Rows.Children.Count == 0)
            {
                Rows.Children.Add(new SyncPreviewEntryView("fa-check", Translator.Dic.Synchronization, Translator.Dic.DataChangesAvailable));
            }

            DialogButton = new DialogButtonBar { Type = DialogButtonBar.TYPE.OK_CANCEL, PositiveText = Translator.Dic.Synchronize };
            // Only the positive button closes with true. Any other button closes with false.
            DialogButton.OnButtonClicked += button => Dismiss(button == DialogButtonBar.BUTTON.POSITIVE);
            Content = new StackLayout
            {
                Children =
                {
                    new TitleView { TitleIcon = "fa-sync", Label = Translator.Dic.SynchronisationOverview },
                    new ScrollView { Content = Rows },
                    DialogButton
                }
            };
            WidthRequest = 320;
        }
    }
}
