/*
 * Shows the app log as HTML in a web view, falling back to plain text in a scroll view when the
 * web view can't take it. The constructor either gets ready-made HTML or leaves it empty. On
 * appearing, empty HTML makes LoadAsync build it from the current log on a worker thread; given
 * HTML is shown as is, with the reset button hidden. Reset asks for confirmation, clears the log
 * and reloads the page through the same LoadAsync path.
 */
using System;
using SelriVex.Context;
using SelriVex.Tools.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Elnevik.UI.PopupDialogs;
using System.Threading.Tasks;

namespace Elnevik.Navigation.DebugPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogPage : DaguContentPage
    {
        /// <summary>
        /// Shared by OnAppearing and LoadAsync; whether its Html is empty decides if the live log
        /// is read or given content is shown.
        /// </summary>
        private readonly HtmlWebViewSource HtmlSource;

        public LogPage(EcmContext context, string html = "") : base(context)
        {
            InitializeComponent();

            HtmlSource = new HtmlWebViewSource
            {
                Html = html,
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (string.IsNullOrEmpty(HtmlSource.Html))
            {
                // Not awaited; LoadAsync catches its own failures and switches the page to the
                // text fallback.
                LoadAsync();
            }
            else
            {
                // Given HTML is not the live log, so there is nothing for reset to clear and
                // reload here.
                ResetButton.IsVisible = false;

                try
                {
                    LogView.Source = HtmlSource;
                }
                catch(Exception)
                {
                    // Fallback: the scroll view replaces the web view.
                    LogScrollView.IsVisible = true;
                    LogView.IsVisible = false;
                }
                
            }
        }

        public async void LoadAsync()
        {
            try
            {
                // Converting the log runs off the UI thread; after the await the page controls are
                // set back on the calling context.
                HtmlSource.Html = await Task.Run(() =>
                {
                    return LogReader.ConvertToHtml(CurrentLog());
                });
                LogView.Source = HtmlSource;
            }
            catch(Exception)
            {
                LogScrollView.IsVisible = true;
                LogView.IsVisible = false;
                // The text fallback reads the log again instead of reusing the failed HTML.
                LogText.Text = await CurrentLog().MakeText();
            }
        }

        /// <summary>
        /// The app log; Log creates it as a PrinozaLog, the one ILog that can give its text.
        /// </summary>
        private static PrinozaLog CurrentLog()
        {
            return Log.Current as PrinozaLog ?? throw new InvalidOperationException("The log cannot be read: " + Log.Current.GetType().Name);
        }

        private async void OnResetClick(object sender, EventArgs args)
        {
            // The log is cleared only on an explicit Delete (the positive button); No and a
            // dismissed dialog keep it.
            if (await PopupPresenter.ShowAlertDialog(Translator.Dic.ChangeLog, Translator.Dic.DeleteChangelog, DialogButtonBar.TYPE.YES_NO, "fa-trash", null, Translator.Dic.Delete, Translator.Dic.No) == true)
            {
                Log.Clear();
                // Reloads so the view shows the emptied log.
                LoadAsync();
            }
        }

        async void OnStartBenchmark(object sender, EventArgs args)
        {
        }
    }
}
