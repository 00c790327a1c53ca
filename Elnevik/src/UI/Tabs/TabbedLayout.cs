/*
 * Stacks child views and shows one at a time, chosen by ActiveChild. A tab bar assigned to TabBar
 * drives the selection through its TabSelected event. Each change requests a new layout pass, in
 * which only the active child stays visible and fills the bounds. Children implementing ITabView
 * are told when they become active, and OnViewChanged reports the active view after every valid
 * assignment.
 */
using Elnevik.UI.IndexMask;
using System;

using Xamarin.Forms;

namespace Elnevik.UI.Tabs
{
    public class TabbedLayout : Layout<View>
    {
        public delegate void ActiveViewChangedEventHandler(View activeView);

        private int _activeChild = 0;
        private IndexMaskTabBar _tabBar;

        /// <summary>
        /// Compared by reference, so OnTabAppearing fires only when a different child becomes
        /// active, not when the same one is selected again.
        /// </summary>
        private View lastActiveView;

        public event ActiveViewChangedEventHandler OnViewChanged;

        public int ActiveChild
        {
            get => _activeChild;
            set
            {
                // Valid indices run from 0 to Children.Count - 1; with no children any value
                // throws.
                if (value < 0 || value >= Children.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                _activeChild = value;
                InvalidateLayout();

                if (lastActiveView != Children[_activeChild])
                {
                    lastActiveView = Children[_activeChild];

                    //inform the tab of its appearing
                    if (typeof(ITabView).IsAssignableFrom(lastActiveView.GetType()))
                    {
                        ((ITabView)lastActiveView).OnTabAppearing();
                    }
                }

                // Raised on every valid assignment, even when the active view did not change.
                OnViewChanged?.Invoke(lastActiveView);
            }
        }

        public IndexMaskTabBar TabBar
        {
            get => _tabBar;
            set
            {
                // Detaching from the previous bar stops it from still switching tabs here.
                if (_tabBar != null)
                {
                    _tabBar.TabSelected -= TabSelected;
                }

                _tabBar = value;

                if (_tabBar != null)
                {
                    _tabBar.TabSelected += TabSelected;
                }
            }
        }

        void TabSelected(TabBarView.Tab tab)
        {
            try
            {
                // A null tab selects the first child; an index outside Children is swallowed and
                // the active child stays as it was.
                ActiveChild = tab?.TabIndex ?? 0;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        public TabbedLayout()
        {
            ChildRemoved += TabbedLayout_ChildRemoved;
        }

        public void Invalidate()
        {
            InvalidateLayout();
        }

        /// <summary>
        /// Keeps the active index inside Children after a removal. Removing the last child leaves
        /// no active view (index 0 again once a child is added).
        /// </summary>
        private void TabbedLayout_ChildRemoved(object sender, ElementEventArgs e)
        {
            if (Children.Count == 0)
            {
                _activeChild = 0;
                lastActiveView = null;
            }
            else if (ActiveChild >= Children.Count)
            {
                // Goes through the setter: with three children and the third active, removing one
                // makes index 1 active and raises OnViewChanged.
                ActiveChild = Children.Count - 1;
            }
        }

        /// <summary>
        /// Only the active child is visible and takes the full bounds.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            if (Children.Count == 0)
            {
                return;
            }

            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].IsVisible = i == ActiveChild;
            }

            LayoutChildIntoBoundingRegion(Children[ActiveChild], new Rectangle(x, y, width, height));
        }
    }
}
