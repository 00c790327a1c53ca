/*
 * Builds a popup that lists one option row per create entry under a "Create" title and closes with
 * whichever option the user picks. Each EmbCreateEntry carries the display data for one row (icon,
 * colour, name) and the creation flags, taken from a plain query mask, an embedded mask, or an
 * embedded mask with a marker source. The dialog's result is the entry paired with the INDEX_MODE
 * that the clicked row reports.
 */
using SelriVex.Control;
using SelriVex.Tools;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs.CreateDialog
{
    public class EmbCreateDialog : DialogView<(EmbCreateEntry, INDEX_MODE)>
    {
        private readonly TitleView     _titleView;
        private readonly StackLayout   _optionsStack;

        /// <summary>
        /// Rows appear in the order the sequence yields them; an empty sequence leaves only the
        /// title.
        /// </summary>
        public EmbCreateDialog(IEnumerable<EmbCreateEntry> entries)
        {
            _titleView   = new TitleView { TitleIcon = "fa-plus", Label = Translator.Dic.Create };
            _optionsStack = new StackLayout();

            foreach (var entry in entries)
            {
                var view     = new EmbCreateEntryView(entry);
                // Every row shares this handler, so the first click from any row ends the dialog.
                view.OptionClicked += View_OptionClicked;
                _optionsStack.Children.Add(view);
            }

            StackLayout stack = new StackLayout();
            stack.Children.Add(_titleView);
            stack.Children.Add(_optionsStack);

            Content = stack;
        }

        private void View_OptionClicked(object sender, (EmbCreateEntry, INDEX_MODE) e)
        {
            // The row's event argument is already the (entry, mode) pair, so it is handed to
            // Dismiss unchanged, matching the dialog's type argument.
            Dismiss(e);
        }
    }


    /// <summary>
    /// Flags are copied from MainMask once at construction; later changes to the mask are not
    /// reflected here. QueryMask is the query mask whose create destination receives the new
    /// entry.
    /// </summary>
    public class EmbCreateEntry
    {
        /// <summary>
        /// A row for creating an entry of a query mask (its CreateDestinationMask) directly, with
        /// the query mask's own creation flags. Icon is the mask's group icon, Color the app colour.
        /// </summary>
        public EmbCreateEntry(EcmClientMask queryMask)
        {
            QueryMask  = queryMask;
            Icon       = queryMask.groupIcon;
            Color      = queryMask.Context.Config.APPCOLOR;
            // The name falls back to the mask title when there is no create destination or that
            // destination has no name.
            Name       = queryMask.CreateDestinationMask?.name ?? queryMask.Title;

            CreateWithoutFile  = queryMask.createWithoutFile;
            CreateWithFile     = queryMask.createWithFile;
            CreateWithImage    = queryMask.createWithFile;
            CreateWithCamera   = queryMask.createWithCamera;
        }

        /// <summary>
        /// Used for an embedded mask: icon, colour and name come from the embedded mask, while
        /// QueryMask and all flags come from its MainMask. MainMask must be non-null, since it is
        /// dereferenced here.
        /// </summary>
        public EmbCreateEntry(EcmEmbeddedClientMask embMask)
        {
            EmbMask    = embMask;
            QueryMask  = embMask.MainMask;
            Icon       = embMask.iconCss;
            Color      = embMask.iconColor;
            Name       = embMask.name;

            CreateWithoutFile  = embMask.MainMask.createWithoutFile;
            CreateWithFile     = embMask.MainMask.createWithFile;
            CreateWithImage    = embMask.MainMask.createWithFile;
            CreateWithCamera   = embMask.MainMask.createWithCamera;
        }

        /// <summary>
        /// Same as the embedded-mask form, except the icon, colour and name come from the marker
        /// source.
        /// </summary>
        public EmbCreateEntry(EcmEmbeddedClientMask embMask, EcmClientMarkerSource markerSource) 
        {
            EmbMask    = embMask;
            QueryMask      = embMask.MainMask;
            MarkerSource   = markerSource;
            Icon           = markerSource.iconCss;
            Color          = markerSource.iconColor;
            Name           = markerSource.name;

            CreateWithoutFile = embMask.MainMask.createWithoutFile;
            CreateWithFile    = embMask.MainMask.createWithFile;
            CreateWithImage   = embMask.MainMask.createWithFile;
            CreateWithCamera  = embMask.MainMask.createWithCamera;
        }

        /// <summary>
        /// Left null by the query-mask constructor.
        /// </summary>
        public EcmEmbeddedClientMask EmbMask { get; set; }
        public EcmClientMask QueryMask { get; set; }
        /// <summary>
        /// Only set by the marker-source constructor, so it is null for the other two.
        /// </summary>
        public EcmClientMarkerSource MarkerSource { get; set; }
        public string    Icon  { get; set; }
        public string    Color { get; set; }
        public string    Name  { get; set; }
        public bool      CreateWithoutFile { get; set; }
        public bool      CreateWithFile    { get; set; }
        public bool      CreateWithImage   { get; set; }
        public bool      CreateWithCamera  { get; set; }
    }
}
