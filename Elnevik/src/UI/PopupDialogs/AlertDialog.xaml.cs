using System;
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

        /// <summary>
        /// Extra text in small print below the message, e.g. the technical cause of an error.
        /// Null or empty hides it.
        /// </summary>
        public string Details
        {
            get { return DetailsLabel.Text; }
            set
            {
                DetailsLabel.Text = value;
                DetailsLabel.IsVisible = !string.IsNullOrEmpty(value);
            }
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
			// is the same in portrait and landscape. The sizes are in layout units (the scaled
			// screen size), as WidthRequest and HeightRequest expect, not in pixels: for a
			// 360 × 780 screen, width is 324 and height is 234.
			var screen = Device.Info.ScaledScreenSize;
			var width = screen.Height > screen.Width ? screen.Width : screen.Height;
			WidthRequest = width * .9;
			var height = screen.Height > screen.Width ? screen.Height : screen.Width;
			HeightRequest = height * .3;
		}

        /// <summary>
        /// DialogResult reports every close, also a dismiss from outside (null).
        /// </summary>
        protected override void OnDismiss(bool? result)
        {
            base.OnDismiss(result);
            DialogResult?.Invoke(result);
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
