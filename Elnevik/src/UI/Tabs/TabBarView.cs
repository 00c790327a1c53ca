/*
 * Builds a horizontally scrolling strip of tab headers, each an optional icon and a title above a
 * marker bar, all in the BrandColor resource or gray. AddTab numbers tabs by insertion count and
 * marks the first one added without raising TabSelected. Select marks a tab and raises the event,
 * and Mark keeps exactly one marker visible and SelectedTab in step with it. SetTabVisible hides
 * or shows a header and moves the selection away from a selected tab that gets hidden.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Elnevik.UI.Tabs
{
    /// <summary>
    /// A horizontal strip of tabs. A tap selects the tab and raises TabSelected; TabIndex is the
    /// tab's position in the order the tabs were added (the index of its view in a TabbedLayout).
    /// </summary>
    public class TabBarView : ContentView
    {
        /// <summary>
        /// One tab of the strip.
        /// </summary>
        public class Tab
        {
            internal Tab(int tabIndex, string title, string icon)
            {
                TabIndex = tabIndex;
                Title = title;
                Icon = icon;
            }

            public int TabIndex { get; }
            public string Title { get; }
            public string Icon { get; }
            /// <summary>
            /// Follows the header's visibility, which SetTabVisible sets. Header is assigned in
            /// AddTab before the tab can be reached from outside.
            /// </summary>
            public bool IsVisible => Header.IsVisible;

            internal StackLayout Header { get; set; }
            internal BoxView Marker { get; set; }
        }

        public delegate void TabSelectedEvent(Tab tab);

        public event TabSelectedEvent TabSelected;

        private readonly List<Tab> tabs = new List<Tab>();
        private readonly StackLayout strip;

        public TabBarView()
        {
            strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            Content = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = strip };
        }

        public IReadOnlyList<Tab> Tabs => tabs;

        public Tab SelectedTab { get; private set; }

        /// <summary>
        /// Read each time it is used, so tabs added later pick up the current resource. Existing
        /// tabs keep the colour they were built with.
        /// </summary>
        private static Color BrandColor =>
            Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("BrandColor", out var brand) && brand is Color color ? color : Color.Gray;

        public Tab AddTab(string title, string icon = null)
        {
            // The index is the count before adding, so tabs get 0, 1, 2 in order. Tabs are never
            // removed, so the indexes stay unique.
            var tab = new Tab(tabs.Count, title, icon);
            var header = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, Padding = new Thickness(10, 5, 10, 0) };
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            if (!string.IsNullOrEmpty(icon))
            {
                row.Children.Add(new SvgImageView { Source = icon, Color = BrandColor, WidthRequest = 20, HeightRequest = 20 });
            }
            row.Children.Add(new Label { Text = title, TextColor = BrandColor, VerticalTextAlignment = TextAlignment.Center, MaxLines = 1 });
            tab.Marker = new BoxView { HeightRequest = 3, Color = BrandColor, IsVisible = false };
            header.Children.Add(row);
            header.Children.Add(tab.Marker);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Select(tab);
            header.GestureRecognizers.Add(tap);
            tab.Header = header;
            tabs.Add(tab);
            strip.Children.Add(header);
            // Only the first tab added is marked automatically. This goes through Mark, so no
            // TabSelected event fires while the strip is being built.
            if (SelectedTab == null)
            {
                Mark(tab);
            }
            return tab;
        }

        /// <summary>
        /// Selects the tab and raises TabSelected, also when it already was the selected one.
        /// </summary>
        public void Select(Tab tab)
        {
            // Null, or a tab that is not in this strip, is ignored. Visibility is not checked, so
            // a hidden tab can still be selected.
            if (tab == null || !tabs.Contains(tab))
            {
                return;
            }
            Mark(tab);
            TabSelected?.Invoke(tab);
        }

        private void Mark(Tab tab)
        {
            SelectedTab = tab;
            foreach (var t in tabs)
            {
                t.Marker.IsVisible = t == tab;
            }
        }

        /// <summary>
        /// Hiding the selected tab selects the first visible one.
        /// </summary>
        public void SetTabVisible(Tab tab, bool visible)
        {
            if (tab == null)
            {
                return;
            }
            tab.Header.IsVisible = visible;
            if (!visible && SelectedTab == tab)
            {
                // Find returns the first visible tab in insertion order. The tab was made
                // invisible above, so it is skipped. If no tab is visible, SelectedTab stays on
                // the hidden tab.
                var first = tabs.Find(t => t.IsVisible);
                if (first != null)
                {
                    Select(first);
                }
            }
        }
    }
}
