/*
 * Shows a popup menu whose rows come from an AsyncCollection that can keep filling after the menu
 * opens. When Items changes, OnPropertyChanging detaches from the old collection and cancels its
 * query, then OnPropertyChanged attaches to the new one and starts QueryItemsAsync. Until the
 * collection reports Done a spinner shows, and if it finishes with no items a message label
 * replaces the menu stack. Each MenuEntry becomes a clickable PopupMenuEntryView and each
 * MenuSeparator a thin BoxView, and clicking an entry dismisses the dialog with that entry and
 * raises Selected.
 */
using System;

using Xamarin.Forms;
using System.Collections.Specialized;
using SelriVex.Tools.AsyncCollection;
using System.Threading.Tasks;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Elnevik.UI.PopupDialogs;

namespace Elnevik.UI.PopupMenu
{
    /// <summary>
    /// A menu item drawn as a horizontal line rather than a clickable row.
    /// </summary>
    public class MenuSeparator : IMenuItem
    {
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.LightGray;
        public double Thickness { get; set; } = 1.0f;
    }

    public class PopupMenuSeparatorView : BoxView
    {
        public PopupMenuSeparatorView(MenuSeparator separator)
        {
            // Thickness is used as the requested height, so the default 1.0 gives a one-unit line
            // across the full width with a 5-unit margin on every side.
            HeightRequest = separator.Thickness;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Margin = new Thickness(5);
            Color = separator.Color;
        }
    }

    public class MenuEntry : IMenuItem
    {
        public string Icon { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.DarkGray;
    }

    public class PopupMenu : DialogView<MenuEntry>
    {
        /// <summary>
        /// Bindable, so Items can be set through a binding; each change is handled in
        /// OnPropertyChanging and OnPropertyChanged below.
        /// </summary>
        public static BindableProperty ItemsProperty = BindableProperty.Create("Items", typeof(AsyncCollection<IMenuItem>), typeof(PopupMenu));

        public AsyncCollection<IMenuItem> Items { get => (AsyncCollection<IMenuItem>)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }

        readonly StackLayout _menuStack;
        readonly Label _messageLabel;
        readonly ActivityIndicator _activityIndicator;

        /// <summary>
        /// The running query of the current collection and the source that cancels it; both are
        /// replaced whenever Items changes.
        /// </summary>
        Task asyncCollectionTask;
        CancellationTokenSource asyncCollectionToken;

        public PopupMenu(bool showTitleBar = false)
        {
            IsVolatile = true;
            MinimumWidthRequest = 100;
            // Shown only when the collection has finished loading with zero items, and then the
            // menu stack is hidden in its place.
            _messageLabel = new Label
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = 5,
                Text = Translator.Dic.NoActions,
                IsVisible = false,
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Bold,
            };
            _activityIndicator = new ActivityIndicator
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 5,
            };
            _menuStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0f,
            };

            var stack = new StackLayout();

            // The optional title bar goes above the spinner, the message and the menu, which are
            // stacked in that order.
            if (showTitleBar)
            {
                stack.Children.Add(new TitleView
                {
                    TitleIcon = @"fa-magic",
                    Label = Translator.Dic.ElementActions,
                });
            }

            stack.Children.Add(_activityIndicator);
            stack.Children.Add(_messageLabel);
            stack.Children.Add(_menuStack);

            Content = stack;
        }

        /// <summary>
        /// Runs while Items still holds the old collection, so its handlers can be removed and its
        /// query cancelled before the new value replaces it; without this the old collection would
        /// keep adding rows to this menu.
        /// </summary>
        protected override void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanging(propertyName);
            if (propertyName == ItemsProperty.PropertyName)
            {
                if (Items != null)
                {
                    Items.CollectionChanged -= ItemsCollectionChanged;
                    Items.PropertyChanged -= ItemsPropertyChanged;
                }
                asyncCollectionToken?.Cancel();
                asyncCollectionToken?.Dispose();
                asyncCollectionToken = null;
                asyncCollectionTask = null;
            }
        }

        /// <summary>
        /// Runs after the new collection is stored. The token source is created before the query
        /// starts so the next Items change or a dismissal can cancel it. A null Items only clears
        /// the rows.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ItemsProperty.PropertyName)
            {
                if (Items != null)
                {
                    asyncCollectionToken = new CancellationTokenSource();
                    Items.CollectionChanged += ItemsCollectionChanged;
                    Items.PropertyChanged += ItemsPropertyChanged;
                    asyncCollectionTask = Items.QueryItemsAsync(asyncCollectionToken.Token);
                    // Example: a collection that is not yet Done shows the spinner and the menu
                    // stack; one that is Done with Count 0 hides both and shows the message.
                    _activityIndicator.IsRunning = _activityIndicator.IsVisible = !Items.Done;
                    _messageLabel.IsVisible = Items.Done && Items.Count == 0;
                    _menuStack.IsVisible = !_messageLabel.IsVisible;
                }
                UpdateItems();
            }
        }

        /// <summary>
        /// Only a change of Done updates visibility, so the message appears once loading ends with
        /// nothing added.
        /// </summary>
        private void ItemsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Items.Done))
            {
                _activityIndicator.IsRunning = _activityIndicator.IsVisible = !Items.Done;
                _messageLabel.IsVisible = Items.Done && Items.Count == 0;
                _menuStack.IsVisible = !_messageLabel.IsVisible;
            }
        }

        /// <summary>
        /// Additions are appended one by one as they arrive; any other action (remove, replace,
        /// move, reset) rebuilds every row from the collection.
        /// </summary>
        void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IMenuItem item in e.NewItems)
                {
                    AddItem(item);
                }
            }
            else
            {
                UpdateItems();
            }
        }

        /// <summary>
        /// Clears and re-adds all rows in collection order; it refreshes the spinner but leaves the
        /// message label and stack visibility to the Done handling.
        /// </summary>
        void UpdateItems()
        {
            _menuStack.Children.Clear();
            if (Items == null) return;

            foreach (var item in Items)
            {
                AddItem(item);
            }
            _activityIndicator.IsRunning = _activityIndicator.IsVisible = !Items.Done;
        }

        /// <summary>
        /// Items that are neither a MenuEntry nor a MenuSeparator are skipped and add no row.
        /// </summary>
        void AddItem(IMenuItem item)
        {
            View menuView = null;

            if (item is MenuEntry entry)
            {
                // add menu entry
                menuView = new PopupMenuEntryView(entry);
                (menuView as PopupMenuEntryView).Clicked += View_Clicked;
            }
            else if (item is MenuSeparator separator)
            {
                // add a separator
                menuView = new PopupMenuSeparatorView(separator);
            }

            if (menuView != null)
            {
                _menuStack.Children.Add(menuView);
            }
        }

        /// <summary>
        /// Dismisses 100 ms after the click and raises Selected. The result is the clicked entry's
        /// model, or null if the sender is not an entry view.
        /// </summary>
        private async void View_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(100);
            var model = (sender as PopupMenuEntryView)?.Model;
            // Dismiss runs before Selected is raised, so handlers of Selected see a menu that is
            // already dismissed.
            Dismiss(model);
            Selected?.Invoke(this, model);
        }

        /// <summary>
        /// Cancels any running query when the menu closes, so the collection stops loading once
        /// nothing shows it.
        /// </summary>
        protected override void OnDismiss(MenuEntry result)
        {
            asyncCollectionToken?.Cancel();
            asyncCollectionToken?.Dispose();

            base.OnDismiss(result);
        }

        public event EventHandler<MenuEntry> Selected;
    }
}
