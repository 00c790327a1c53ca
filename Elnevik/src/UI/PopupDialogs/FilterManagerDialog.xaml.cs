/*
 * Shows a popup listing the filters of a FilterManager, where tapping a row toggles a filter that
 * is not forced and an edit button or the add action opens a FilterEditorPage. Update rebuilds the
 * whole list each time, wrapping every shown filter in a Bundle that keeps the filter itself as
 * Tag. While an editor page is pushed and awaited, PersistOnDisappearing stays set; the list is
 * rebuilt afterwards and the flag cleared. Any button on the button bar dismisses the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnevik.Navigation;
using Elnevik.Tools;
using SelriVex.Control;
using SelriVex.Filter;
using SelriVex.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Elnevik.Rules;

namespace Elnevik.UI.PopupDialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterManagerDialog : DialogView<bool>
    {
        private FilterManager filterManager;
        private SelriVex.Context.EcmContext Context { get; set; }
        private QueryPlaceholderContext PlaceholderContext { get; }

        public FilterManagerDialog(SelriVex.Context.EcmContext context, FilterManager manager, QueryPlaceholderContext queryPlaceholderContext)
        {
            Context = context;
            this.PlaceholderContext = queryPlaceholderContext;

            InitializeComponent();

            this.ChoiceList.HasUnevenRows = true;
            this.filterManager = manager;
            this.ChoiceList.Focus();
            this.Update();
        }

        /// <summary>
        /// Forced filters become disabled rows with the translated forced marker added in
        /// parentheses after their description. Rows are editable for custom filters, or for all
        /// filters when GlobalConfig.DEBUG is set.
        /// </summary>
        private static Bundle MakeItem(BaseFilter filter)
        {
            return new Bundle() { 
                Active = filter.Active,
                Enabled = !filter.Forced,
                Entry = filter.Name, 
                EntrySub = filter.Description + (filter.Forced ? " (" + Translator.Dic.Forced + ")" : ""),
                EntryIcon = filter.Icon,
                Editable = filter.Custom || GlobalConfig.DEBUG,
                Tag = filter  };
        }

        /// <summary>
        /// Replaces ItemsSource with a fresh list instead of changing the old one.
        /// </summary>
        public void Update()
        {
            // Rows come in three groups: forced built-in filters, then unforced built-in filters,
            // then custom filters. Built-in filters must be Valid to appear, custom ones need only
            // be Visible.
            List<Bundle> l = new List<Bundle>();

            foreach (var v in this.filterManager.Filters.Where(v => v.Visible && !v.Custom && v.Forced && v.Valid))
            {
                l.Add(FilterManagerDialog.MakeItem(v));
            }

            foreach (var v in this.filterManager.Filters.Where(v => v.Visible && !v.Custom && !v.Forced && v.Valid))
            {
                l.Add(FilterManagerDialog.MakeItem(v));
            }

            foreach (var v in this.filterManager.Filters.Where(v => v.Visible && v.Custom))
            {
                l.Add(FilterManagerDialog.MakeItem(v));
            }

            this.ChoiceList.ItemsSource = l;
        }

        private void DialogButtonBar_OnButtonClicked(DialogButtonBar.BUTTON button)
        {
            Dismiss();
        }

        private void ItemTapped(object sender, EventArgs e)
        {
            var v = (BaseFilter) ((TappedEventArgs) e).Parameter;

            // A null parameter counts as forced, so the tap does nothing.
            var forced = v?.Forced ?? true;

            if (!forced)
            {
                v.Active = !v.Active;
                // Bundle properties are plain values copied when the row is made, so the list must
                // be rebuilt to show the new state.
                v.Update();
                this.Update();
            }
        }
        private async void EditTapped(object sender, EventArgs args)
        {
            var obj = (BaseFilter) ((SvgButton) sender).Tag;

            // Only non-forced filters whose Control is an EcmClientMaskFilter open the editor;
            // other edit taps are ignored.
            if (obj.Control is EcmClientMaskFilter && !obj.Forced)
            {
                PersistOnDisappearing = true;
                FilterEditorPage page = new FilterEditorPage(this.Context, this.filterManager, obj, this.PlaceholderContext);
                await this.Navigation.PushAsync(page);
                // PageTask lets the dialog wait until the editor finishes before it rebuilds the
                // list.
                await page.PageTask;

                this.Update();
                PersistOnDisappearing = false;
            }
        }

        private async void AddFilter(object sender, EventArgs args)
        {
            PersistOnDisappearing = true;

            // No filter is passed, so the editor starts a new one.
            FilterEditorPage page = new FilterEditorPage(this.Context, this.filterManager);
            await this.Navigation.PushAsync(page);
            await page.PageTask;

            this.Update();
            PersistOnDisappearing = false;
        }

        /// <summary>
        /// Row model for the list; Tag holds the BaseFilter that ItemTapped and EditTapped cast
        /// back.
        /// </summary>
        public class Bundle
        {
            public object Tag { get; set; }
            public string EntryIcon { get; set; }
            public string Entry { get; set; }
            public string EntrySub { get; set; }
            public bool Active { get; set; }
            public bool Enabled { get; set; } = true;
            public bool Editable { get; set; } = true;
            public long Id { get; set; }

            public bool ShowIcon => EntryIcon != null;

            /// <summary>
            /// Reads the app color from the current config on every get, so it follows config
            /// changes once the list is rebuilt.
            /// </summary>
            public Color TextColor => Active
                ? GlobalConfig.CurrentContext.Config.APPCOLOR.ToFormsColor()
                : Color.Black;

            public Color IconColor => Enabled
                ? Color.Black
                : Color.DarkGray;

            /// <summary>
            /// Disabled rows are light gray and inactive rows transparent. Active rows get a pale
            /// tint of the app color: luminosity set to 0.92, then saturation set to 0.7.
            /// </summary>
            public Color Background
            {
                get
                {
                    if (!Enabled)
                        return Color.LightGray;

                    if (!Active)
                        return Color.Transparent;

                    var c = GlobalConfig
                        .CurrentContext.Config.APPCOLOR.ToFormsColor();

                    c = c.WithLuminosity(0.92);
                    return c.WithSaturation(0.7);
                }
            }

            public FontAttributes FontAttributes => Active ?
                FontAttributes.Bold
                : FontAttributes.None;
        }
    }
}
