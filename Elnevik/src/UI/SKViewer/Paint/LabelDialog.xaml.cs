/*
 * Popup dialog that writes its entry's text into a given Label, focusing the entry when shown and
 * dismissing with true only for non-empty text, false on cancel or empty input.
 */
#pragma warning disable 105
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning restore 105
namespace Elnevik.UI.SKViewer.Paint
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class LabelDialog : Elnevik.UI.PopupDialogs.DialogView<bool>
	{
		
		Label label;

		public LabelDialog (Label label)
		{
			InitializeComponent ();
			this.label = label;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			TextEntry.Focus ();
		}

		void CancelTapped (object sender, EventArgs e)
		{
			Dismiss (false);
		}

		void TextEntry_Completed (object sender, EventArgs i)
		{
			// Assigned before the check, so empty or null entry text still replaces the label's
			// text even though the dialog returns false.
			label.Text = TextEntry.Text;

			if (label.Text != null && label.Text.Length > 0) {
				Dismiss (true);
			} else {
				Dismiss (false);
			}
		}
	}
}
