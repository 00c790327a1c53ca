// Stand-in for the Android head's page lifecycle: on the phone the platform tells a page when it
// appears and disappears (the root page of a new main page, a pushed page, the page below a
// popped one). Without a platform, this does it from the navigation's events.
using System.Linq;
using Xamarin.Forms;

namespace Host
{
    internal static class PageLifecycle
    {
        public static void Register(Application app)
        {
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) Attach(app.MainPage);
            };
            Attach(app.MainPage);
        }

        private static void Attach(Page page)
        {
            if (!(page is NavigationPage navigation))
            {
                page?.SendAppearing();
                return;
            }
            navigation.Pushed += (sender, e) =>
            {
                navigation.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault()?.SendDisappearing();
                e.Page.SendAppearing();
            };
            navigation.Popped += (sender, e) =>
            {
                e.Page.SendDisappearing();
                navigation.CurrentPage?.SendAppearing();
            };
            navigation.PoppedToRoot += (sender, e) => navigation.CurrentPage?.SendAppearing();
            navigation.CurrentPage?.SendAppearing();
        }
    }
}
