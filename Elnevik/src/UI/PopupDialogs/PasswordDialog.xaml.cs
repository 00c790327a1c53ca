using SelriVex.Context;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.PopupDialogs
{
    // A dialog to enter a password
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordDialog : DialogView<bool>
    {
        // The context
        private EcmContext Context;

        // Constructor
        public PasswordDialog(EcmContext context)
        {
            // Load XAML
            InitializeComponent();
            Context = context;

            // Update title text
            Title.Label = Translator.Dic.Password;
        }

        // Button bar clicked
        private async void DialogButtonBar_OnButtonClicked(DialogButtonBar.BUTTON button)
        {
            // Only OK saves; every other button falls through and dismisses with false.
            if (button == DialogButtonBar.BUTTON.OK)
            {
                // No password entered
                if (string.IsNullOrEmpty(PasswordEntry.Text))
                {
                    // An empty entry leaves the dialog open and the stored password unchanged.
                    return;
                }

                // Update password and dismiss
                Context.Config.PASSWORD = PasswordEntry.Text;
                // The token is dropped after the new password is stored, and awaited before
                // dismissing, so the caller resumes only once renewal has finished.
                await Context.InvalidateToken();
                Dismiss(true);

                return;
            }

            Dismiss(false);
        }
    }
}
