using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using EcmServerStub;
using Elnevik;
using Elnevik.Context;
using Elnevik.Navigation;
using Elnevik.UI.PopupDialogs;
using Xamarin.Forms;

namespace Enterprise.Tests
{
    /// <summary>
    /// Drives the app as the host starts it: views are found in the page's tree and pressed
    /// through their controllers, as a user would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// A new data folder and the app started on it, as stubs/Host does.
        /// </summary>
        public static App StartApp(string dataFolder = null)
        {
            return Host.Program.Start(dataFolder ?? Accounts.NewDataFolder());
        }

        /// <summary>
        /// Runs a test's body on the host's main thread, where the user's taps arrive.
        /// </summary>
        public static Task OnMainThread(Func<Task> body) => Host.MainThread.Run(body);

        public static Page CurrentPage(this App app) => ((NavigationPage)app.MainPage).CurrentPage;

        public static IEnumerable<T> Find<T>(this Element root) where T : Element
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                if (child is T match) yield return match;
                foreach (var inner in child.Find<T>()) yield return inner;
            }
        }

        /// <summary>
        /// Taps the dashboard's tile once the dashboard is built, and returns the query page it
        /// opens.
        /// </summary>
        public static async Task<QueryPage> OpenTile(this App app, string title)
        {
            await MainPage.Current.Loaded;
            MainPage.Current.Find<Elnevik.UI.Dashboard.DashboardTileView>().First(t => t.Title == title).InvokeClicked();
            await WaitFor(() => app.CurrentPage() is QueryPage);
            return (QueryPage)app.CurrentPage();
        }

        public static void Click(this Button button) => ((IButtonController)button).SendClicked();

        public static async Task WaitFor(Func<bool> condition, int seconds = 20, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("The app did not get there in time (" + System.IO.Path.GetFileName(file) + ":" + line + ").");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Enters URL, login and password on the connection page and presses its button.
        /// </summary>
        public static void Connect(this SettingsPageConnection page, string url, string login, string password)
        {
            var entries = page.Find<Entry>().ToList();
            entries[0].Text = url;
            entries[1].Text = login;
            entries[2].Text = password;
            page.Find<Button>().Single().Click();
        }

        /// <summary>
        /// The server stand-in in this process, and the app connected to it as user demo.
        /// </summary>
        public static async Task<(EcmServer server, App app, XamarinContext ctx)> StartConnected(string dataFolder = null)
        {
            var server = new EcmServer(EcmServer.DefaultDataFolder);
            server.Start();
            var app = StartApp(dataFolder);
            ((SettingsPageConnection)app.CurrentPage()).Connect(server.Url, "demo", "demo");
            await WaitFor(() => app.CurrentPage() is MainPage);
            return (server, app, (XamarinContext)((MainPage)app.CurrentPage()).Context);
        }
    
        /// <summary>
        /// Presses the dashboard's sync, confirms the overview and waits for the sync's end;
        /// returns whether it ran without errors.
        /// </summary>
        public static async Task<bool> Sync(this App app)
        {
            var main = MainPage.Current;
            var sync = main.SyncAsync();
            await WaitFor(() => sync.IsCompleted || main.PopupPresenter.CurrentDialog is SyncPreviewDialog);
            (main.PopupPresenter.CurrentDialog as SyncPreviewDialog)?.DialogButton.Click(DialogButtonBar.BUTTON.POSITIVE);
            await WaitFor(() => sync.IsCompleted || MainPage.Current.PopupPresenter.CurrentDialog is AlertDialog, 120);
            (MainPage.Current.PopupPresenter.CurrentDialog as AlertDialog)?.DialogButton.Click(DialogButtonBar.BUTTON.NEGATIVE);
            return await sync;
        }
    }
}
