using System;
using SelriVex.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.PopupDialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlertDialog : DialogView<bool?>
    {
        private bool hasResult = false;
        #region Properties

        public string TitleText
        {
            get { return Title.Label ; }
            set { Title.Label = value; }
        }

        public string AlertText
        {
            get { return AlertLabel.Text; }
            set { AlertLabel.Text = value; }
        }

        public string Icon
        {
            get { return Title.TitleIcon; }
            set { Title.TitleIcon = value; }
        }

        public string PositiveText
        {
            get { return DialogButton.PositiveText; }
            set
            {
                // A null value keeps the current button text.
                if (value != null)
                    DialogButton.PositiveText = value;
            }
        }

        public string NegativeText
        {
            get { return DialogButton.NegativeText; }
            set
            {
                if (value != null)
                    DialogButton.NegativeText = value;
            }
        }

        public DialogButtonBar.TYPE DialogType
        {
            get { return this.DialogButton.Type; }
            set { this.DialogButton.Type = value; }
        }
        #endregion

        #region Events
        public delegate void DialogResultDelegate(bool? result);

        public event DialogResultDelegate DialogResult;
        #endregion
        public AlertDialog()
		{
			InitializeComponent();
		}

		protected void Expand()
		{
			// The shorter screen side gives the width and the longer side the height, so the size
			// is the same in portrait and landscape. For a 1080 × 2340 display, width is 972 and
			// height is 702.
			var width = DeviceDisplay.MainDisplayInfo.Height > DeviceDisplay.MainDisplayInfo.Width ? DeviceDisplay.MainDisplayInfo.Width : DeviceDisplay.MainDisplayInfo.Height;
			WidthRequest = width * .9;
			var height = DeviceDisplay.MainDisplayInfo.Height > DeviceDisplay.MainDisplayInfo.Width ? DeviceDisplay.MainDisplayInfo.Height : DeviceDisplay.MainDisplayInfo.Width;
			HeightRequest = height * .3;
		}

        private void DialogButtonBar_OnButtonClicked(DialogButtonBar.BUTTON button)
        {
            if (button == DialogButtonBar.BUTTON.CANCEL)
            {
                // Cancel returns null, which is separate from an explicit no.
                Dismiss(null);
            }
            else
            {
                // Any button other than positive, including one added later, gives false.
                Dismiss(button == DialogButtonBar.BUTTON.POSITIVE);
            }
        }
    }
}
