// Stand-in for the Android head's start: sets up the platform services with the data folder
// from the command line (or ENTERPRISE_DATA), starts the app and prints its first page.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ENTERPRISE_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                Console.Error.WriteLine("usage: Host <data folder>   (or set ENTERPRISE_DATA)");
                return 2;
            }
            // As the head's activity, the app starts on the main thread and the notification arrives there.
            MainThread.Run(async () =>
            {
                var app = Start(dataFolder);
                await Task.WhenAny(Notification, Task.Delay(TimeSpan.FromSeconds(10)));
                // There is no UI loop to keep: the page the app shows is reported and the host ends.
                Page page = app.MainPage is NavigationPage navigationPage ? navigationPage.CurrentPage : app.MainPage;
                Console.WriteLine("First page: " + page?.GetType().FullName);
            }).GetAwaiter().GetResult();
            return 0;
        }

        /// <summary>
        /// The delivery of the notification given at the last start (done when there was none).
        /// </summary>
        public static Task Notification { get; private set; } = Task.CompletedTask;

        /// <summary>
        /// What the head does at its start, on the main thread: the platform services, the push
        /// token, the app, what the Droid renderers and the platform hand to the shared pages and
        /// views, and a pending notification.
        /// </summary>
        public static Elnevik.App Start(string dataFolder)
        {
            HostServices.Init(dataFolder);
            PushService.RegisterToken();
            var app = new Elnevik.App();
            WebViewRender.Register(app);
            CameraViewRenderer.Register(app);
            PageLifecycle.Register(app);
            Notification = PushService.DeliverNotification();
            return app;
        }
    }
}
