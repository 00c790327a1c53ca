using Elnevik.Context;
using Elnevik.Navigation;
using Elnevik.Tools;
using SelriVex.Context;
using SelriVex.Tools;
using SelriVex.Tools.Background;
using SelriVex.Tools.Commands;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik
{
    /// <summary>
    /// The app: its resources (the Dic strings under their names, the brand colours, icons and
    /// paddings the XAML takes), the current account, and the root page: the dashboard when the
    /// account is set up, else the connection page.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Used until an account brings its own colour (EcmConfig.APPCOLOR has the same default).
        /// </summary>
        private static readonly Color DefaultBrandColor = Color.FromHex("#0067b1");

        private const string DefaultResolutionLevel = "1024/512";

        /// <summary>
        /// Imprint and data protection pages of the app's vendor (placeholder addresses).
        /// </summary>
        public const string URL_IMPRINT = "https://www.example.com/imprint";
        public const string URL_DATAPROTECTION = "https://www.example.com/privacy";

        /// <summary>
        /// The app's version as shown to the user, e.g. "1.0.0".
        /// </summary>
        public static string HR_VERSION { get; } = typeof(App).Assembly.GetName().Version?.ToString(3) ?? "";

        /// <summary>
        /// The camera resolution level as shown to the user, "image/thumbnail" in pixels (e.g.
        /// "1024/512"); kept in GlobalConfig.
        /// </summary>
        public static string HR_RESLEVEL
        {
            get
            {
                string level = GlobalConfig.RESLEVEL;
                return string.IsNullOrEmpty(level) ? DefaultResolutionLevel : level;
            }
            set => GlobalConfig.RESLEVEL = value;
        }

        /// <summary>
        /// The device's location service (DependencyService), null when the platform has none.
        /// </summary>
        public static ILocationService LocationService { get; private set; }

        /// <summary>
        /// Runs the background tasks of the app (e.g. the upload of saved entries).
        /// </summary>
        public static BackgroundWorker BackgroundWorker { get; } = new BackgroundWorker();

        public App()
        {
            AddResources();

            if (Log.FileHelper == null)
            {
                Log.FileHelper = new BaseFolderFiles(DependencyService.Get<IBaseUrl>().Get());
            }
            LocationService = DependencyService.Get<ILocationService>();

            XamarinContext context = GlobalConfig.CurrentContext ?? XamarinContext.CreateContext(null);
            ShowContext(context);
        }

        protected override void OnStart()
        {
            LocationService?.Start();
        }

        protected override void OnSleep()
        {
            LocationService?.Pause();
        }

        protected override void OnResume()
        {
            LocationService?.Start();
        }

        /// <summary>
        /// Makes the account the current one and shows it from its root page (dashboard or
        /// connection page), in its language and colours. The task ends when the new root page is
        /// set.
        /// </summary>
        public static Task UpdateContext(EcmContext context)
        {
            if (!(context is XamarinContext xContext))
            {
                throw new ArgumentException("The app shows XamarinContext accounts only.", nameof(context));
            }
            return Device.InvokeOnMainThreadAsync(() => ((App)Current).ShowContext(xContext));
        }

        /// <summary>
        /// Sets BrandColor and BrandColorButton from the account's APPCOLOR, and the colours of the
        /// navigation bar and the status bar. Only the current account's colours are shown.
        /// </summary>
        public static void UpdateColors(EcmContext context)
        {
            if (context == null || Current == null) return;
            if (GlobalConfig.CurrentContext != null && context != GlobalConfig.CurrentContext) return;

            Color brand = context.Config.APPCOLOR.ToColor((System.Drawing.Color)DefaultBrandColor);
            Current.Resources["BrandColor"] = brand;
            Current.Resources["BrandColorButton"] = brand;
            if (Current.MainPage is NavigationPage navigationPage)
            {
                navigationPage.BarBackgroundColor = brand;
                navigationPage.BarTextColor = Color.White;
            }
            DependencyService.Get<IDeviceHelper>()?.UpdateStatusBarColor(brand.ToHex());
        }

        /// <summary>
        /// The platform hands a received push notification here: its command (NotificationParser)
        /// is carried out on the dashboard of the current account. Without a dashboard (no account
        /// set up) nothing happens.
        /// </summary>
        public static Task ReceiveNotification(WebServiceNotification notification)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                if ((Current?.MainPage as NavigationPage)?.RootPage is Navigation.MainPage dashboard)
                {
                    await dashboard.RunCommandAsync(NotificationParser.Parse(notification));
                }
            });
        }

        /// <summary>
        /// An account is set up once it has a server URL and a login.
        /// </summary>
        internal static bool IsSetUp(EcmContext context)
        {
            return !string.IsNullOrEmpty(context.Config.URL) && !string.IsNullOrEmpty(context.Config.LOGIN);
        }

        private void ShowContext(XamarinContext context)
        {
            GlobalConfig.SelectContext(context);
            DicHelper.Init(context);
            Page root = IsSetUp(context) ? new Navigation.MainPage(context) : new SettingsPageConnection(context);
            MainPage = new NavigationPage(root);
            UpdateColors(context);
        }

        /// <summary>
        /// The resources that do not depend on the account; the strings and colours follow in
        /// ShowContext.
        /// </summary>
        private void AddResources()
        {
            Resources["BrandColor"] = DefaultBrandColor;
            Resources["BrandColorButton"] = DefaultBrandColor;
            Resources["BottomBarButtonPadding"] = new Thickness(12);
            Resources["EmbCreateDialogPadding"] = new Thickness(10);
            Resources["toolbar-info"] = (FileImageSource)ImageSource.FromFile(Platforms.Asset("toolbar-info.png"));
            Resources["toolbar-save-leave"] = new OnPlatform<FileImageSource>
            {
                Default = (FileImageSource)ImageSource.FromFile(Platforms.Asset("toolbar-save-leave.png"))
            };
        }

        /// <summary>
        /// The app-wide log (log.txt) lies in the base folder, not in an account.
        /// </summary>
        private class BaseFolderFiles : IFileHelper
        {
            public BaseFolderFiles(string folder)
            {
                DocumentFilePath = folder;
                DatabaseFilePath = System.IO.Path.Combine(folder, "app.db3");
            }

            public string DatabaseFilePath { get; }
            public string DocumentFilePath { get; }
        }
    }
}
