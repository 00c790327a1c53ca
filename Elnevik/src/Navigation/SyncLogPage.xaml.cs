/*
 * Shows the account's HTML sync log in a web view and lets the user open it in an external viewer
 * or share it. The constructor starts the load without awaiting it; the file is read off the UI
 * thread, and a translated message is shown when it is missing. The button handlers and the static
 * OpenExtern check that the file exists before acting, but only the handlers report a missing
 * file.
 */
using Elnevik.Tools;
using Elnevik.UI;
using Elnevik.UI.PopupDialogs;
using SelriVex.Context;
using SelriVex.Tools;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncLogPage : DaguContentPage
    {
        /// <summary>
        /// Filled once by LoadAsync and only then assigned to LogView.
        /// </summary>
        HtmlWebViewSource HtmlSource;

        public SyncLogPage(EcmContext Context) : base(Context)
        {
            InitializeComponent();

            Title = Translator.Dic.SynchronizationLog;
            HtmlSource = new HtmlWebViewSource();
            // Not awaited, so the page can appear before the log text arrives.
            LoadAsync();
        }

        /// <summary>
        /// The sync log of the account: the sync writes EcmSyncLog.GenerateHTML() there, this page
        /// and the settings page's info menu read it.
        /// </summary>
        public static string GetFilePath(EcmContext context)
        {
            return Path.Combine(context.FileHelper.DocumentFilePath, FileName);
        }

        /// <summary>
        /// File name of the sync log in the account's document folder.
        /// </summary>
        public const string FileName = "SyncLog.html";

        /// <summary>
        /// Instance shortcut that uses the page's own Context.
        /// </summary>
        string GetFilePath()
        {
            return GetFilePath(Context);
        }

        public async void LoadAsync()
        {
            string file = GetFilePath();
            // The read runs on the thread pool so a large log does not block the UI.
            // ConfigureAwait(true) resumes on the UI thread, where HtmlSource and LogView must be
            // touched.
            if (File.Exists(file))
                HtmlSource.Html = await Task.Run(() => File.ReadAllText(file)).ConfigureAwait(true);
            else
                HtmlSource.Html = Translator.Dic.NoSynchronizationLogFound;
            LogView.Source = HtmlSource;
        }

        public async void ExportButton_Clicked(object sender, EventArgs args)
        {
            string file = GetFilePath();
            if (string.IsNullOrWhiteSpace(file) || !File.Exists(file))
            {
                // Nothing UI-bound follows the popup, so resuming off the UI thread is harmless.
                await PopupPresenter.ShowError(Translator.Dic.NoSynchronizationLogFound).ConfigureAwait(false);
                return;
            }
            DependencyService.Get<IDeviceHelper>().OpenFile(file);
        }

        public async void ShareButton_Clicked(object sender, EventArgs args)
        {
            string file = GetFilePath();
            if (string.IsNullOrWhiteSpace(file) || !File.Exists(file))
            {
                await PopupPresenter.ShowError(Translator.Dic.NoSynchronizationLogFound).ConfigureAwait(false);
                return;
            }
            await DaguShare.ShareFile(file).ConfigureAwait(false);
        }

        /// <summary>
        /// Static form of the export action for callers without a page instance; a missing file is
        /// ignored silently.
        /// </summary>
        internal static void OpenExtern(EcmContext context)
        {
            string file = GetFilePath(context);
            if (string.IsNullOrWhiteSpace(file) || !File.Exists(file))
                return;
            DependencyService.Get<IDeviceHelper>().OpenFile(file);
        }
    }
}
