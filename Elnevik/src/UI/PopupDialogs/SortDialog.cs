/*
 * Shows a list of sortable fields and returns the user's pick as an EcmClientSort through Dismiss.
 * Setting Items numbers each Choice from 0, so handlers that read that number from a button Tag or
 * tap parameter can find the Choice again in Choose. Each Choice derives its colours from Active
 * and Enabled: 1 marks ascending, 2 descending, 0 inactive.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelriVex.Control;
using Elnevik.Tools;

namespace Elnevik.UI.PopupDialogs {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortDialog : DialogView<EcmClientSort> {

        public class Choice {
            public long Id { get ;set;}
            public EcmFieldDefinition SortField { get; set; }
            public int Active { get; set; }

            public bool Enabled { get; set; } = true;
            public bool IsActive => Active > 0;
            public string FieldName { get; set; }

            public Color TextColor => !IsActive ? Color.Black : GlobalConfig.CurrentContext.Config.APPCOLOR.ToFormsColor();
            /// <summary>
            /// The ascending icon takes the app colour only when enabled and Active is 1; a
            /// disabled row stays light gray whatever Active holds.
            /// </summary>
            public Color IconColorAsc => !Enabled ? Color.LightGray : (Active == 1 ? GlobalConfig.CurrentContext.Config.APPCOLOR.ToFormsColor() : Color.Gray);
            public Color IconColorDesc => !Enabled ? Color.LightGray : (Active == 2 ? GlobalConfig.CurrentContext.Config.APPCOLOR.ToFormsColor() : Color.Gray);


            /// <summary>
            /// Active rows get a pale, less saturated tint of the app colour (luminosity 0.92,
            /// saturation 0.7) so the text colour stays readable.
            /// </summary>
            public Color Background => !Enabled ? Color.LightGray : (!IsActive ? Color.Transparent : GlobalConfig.CurrentContext.Config.APPCOLOR.ToFormsColor().WithLuminosity(0.92).WithSaturation(0.7));

        }

        public IEnumerable<Choice> Items {
            get => (IEnumerable<Choice>)ChoiceList.ItemsSource;
            set {
                ChoiceList.ItemsSource = value;
                // Ids are list positions, so three choices get 0, 1 and 2; a null value throws
                // here, after ItemsSource was already assigned.
                long i = 0;
                foreach (var choice in value) {
                    choice.Id = i;
                    i++;
                }
            }
        }

        public bool CancelEnabled {
            // True only when the bar shows both OK and Cancel; setting false leaves just OK.
            get => DialogButton.Type == DialogButtonBar.TYPE.OK_CANCEL;
            set => DialogButton.Type = value ? DialogButtonBar.TYPE.OK_CANCEL : DialogButtonBar.TYPE.OK;           
        }

        public string TitleText {
            get => Title.Label;
            set => Title.Label = value;
        }

        public string Icon {
            get => Title.TitleIcon;
            set => Title.TitleIcon = value;
        }

        public SortDialog () {
            InitializeComponent ();
            ChoiceList.ItemTapped += ChoiceList_ItemTapped;
            ChoiceList.HasUnevenRows = true;

            ChoiceList.Focus();
        }

        private void ChoiceList_ItemTapped(object sender, ItemTappedEventArgs e) {
        }


        /// <summary>
        /// Returns at the first Choice whose Id matches; if none matches, the dialog stays open.
        /// </summary>
        private void Choose(long id, bool asc) {
            foreach (var field in Items) {
                if (field.Id == id) {
                    Dismiss(new EcmClientSort(field.SortField.Context) {Field = field.SortField, Ascending = asc});
                    return;
                }
            }
        }

        private void DialogButtonBar_OnButtonClicked(DialogButtonBar.BUTTON button) {
            // Every button, OK included, closes the dialog with no sort result.
            Dismiss(); // Discard
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            // Tapping a row sorts ascending; the parameter must be a boxed long or the cast
            // throws.
            Choose((long)((TappedEventArgs) e).Parameter, true);
        }

        private void SortAscendingButton_Clicked (object sender, EventArgs args) {
            Choose ((long)((SvgButton) sender).Tag, true);
        }

        private void SortDescendingButton_Clicked(object sender, EventArgs args) {
            Choose((long)((SvgButton)sender).Tag, false);
        }
    }
}
