/*
 * Content view that turns tab activation into an OnAppearing event, raised whenever a host calls
 * OnTabAppearing.
 */
using Xamarin.Forms;

namespace Elnevik.UI.Tabs.Tabs
{
    public class TabContentView : ContentView, ITabView
    {
        public delegate void TabViewEventHandler();
        public event TabViewEventHandler OnAppearing;

        public virtual void OnTabAppearing()
        {
            OnAppearing?.Invoke();
        }

        public TabContentView()
        {
        }
    }
}
