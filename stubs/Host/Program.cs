// Stand-in for the Android head's start: sets up the platform services with the data folder
// from the command line (or ENTERPRISE_DATA), starts the app and prints its first page.
using System;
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
            var app = Start(dataFolder);
            // There is no UI loop: the first page the app shows is reported and the host ends.
            Page page = app.MainPage is NavigationPage navigationPage ? navigationPage.CurrentPage : app.MainPage;
            Console.WriteLine("First page: " + page?.GetType().FullName);
            return 0;
        }

        /// <summary>
        /// What the head does at its start: the platform services, the app, and what the Droid
        /// renderers and the platform hand to the shared pages and views.
        /// </summary>
        public static Elnevik.App Start(string dataFolder)
        {
            HostServices.Init(dataFolder);
            var app = new Elnevik.App();
            WebViewRender.Register(app);
            CameraViewRenderer.Register(app);
            PageLifecycle.Register(app);
            return app;
        }
    }
}
