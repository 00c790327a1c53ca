using System;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Tools;
using Elnevik.UI.PopupDialogs;
using SelriVex.Context;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Base of the app's pages. The page's own view goes into <see cref="PageContent"/>, an
    /// optional bar below it into <see cref="BottomBarContent"/>; over both lies the
    /// <see cref="PopupPresenter"/> that shows the page's dialogs. The page is its own
    /// BindingContext, so XAML can bind to its properties (e.g. toolbar commands).
    /// </summary>
    public class DaguContentPage : ContentPage
    {
        public static readonly BindableProperty PageContentProperty =
            BindableProperty.Create(nameof(PageContent), typeof(View), typeof(DaguContentPage), null, propertyChanged: (b, o, n) => ((DaguContentPage)b).contentHost.Content = (View)n);

        public static readonly BindableProperty BottomBarContentProperty =
            BindableProperty.Create(nameof(BottomBarContent), typeof(View), typeof(DaguContentPage), null, propertyChanged: (b, o, n) => ((DaguContentPage)b).UpdateBottomBar());

        /// <summary>
        /// The bar is shown while this is true and there is BottomBarContent.
        /// </summary>
        public static readonly BindableProperty BottomBarVisibleProperty =
            BindableProperty.Create(nameof(BottomBarVisible), typeof(bool), typeof(DaguContentPage), true, propertyChanged: (b, o, n) => ((DaguContentPage)b).UpdateBottomBar());

        private static DaguContentPage lastAppeared;

        private readonly ContentView contentHost;
        private readonly ContentView bottomBarHost;
        private readonly TaskCompletionSource<bool> pageTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private bool hadParent;

        /// <summary>
        /// The page the user sees now: the top DaguContentPage of the application's main page
        /// (modal pages first), else the one that appeared last and is not gone.
        /// </summary>
        public static DaguContentPage CurrentPage
        {
            get
            {
                var main = Application.Current?.MainPage;
                if (main != null)
                {
                    var top = Unwrap(main.Navigation.ModalStack.LastOrDefault()) ?? Unwrap(main);
                    if (top != null)
                    {
                        return top;
                    }
                }
                return lastAppeared;
            }
        }

        /// <summary>
        /// The account the page works on.
        /// </summary>
        public EcmContext Context { get; protected set; }

        /// <summary>
        /// The overlay that shows this page's dialogs.
        /// </summary>
        public PopupPresenter PopupPresenter { get; }

        public View PageContent
        {
            get => (View)GetValue(PageContentProperty);
            set => SetValue(PageContentProperty, value);
        }

        public View BottomBarContent
        {
            get => (View)GetValue(BottomBarContentProperty);
            set => SetValue(BottomBarContentProperty, value);
        }

        public bool BottomBarVisible
        {
            get => (bool)GetValue(BottomBarVisibleProperty);
            set => SetValue(BottomBarVisibleProperty, value);
        }

        /// <summary>
        /// True while the page is wider than high.
        /// </summary>
        public bool OrientationLandscape => Width > Height;

        /// <summary>
        /// Completes when the page has been taken off the navigation (popped or removed).
        /// </summary>
        public Task PageTask => pageTcs.Task;

        /// <summary>
        /// A page on the current account (GlobalConfig.CurrentContext).
        /// </summary>
        public DaguContentPage() : this(GlobalConfig.CurrentContext)
        {
        }

        public DaguContentPage(EcmContext context)
        {
            Context = context;

            contentHost = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            bottomBarHost = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = false,
            };
            PopupPresenter = new PopupPresenter();
            PopupPresenter.DialogsChanged += (s, e) => RefreshToolbarItems();

            var root = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                },
            };
            root.Children.Add(contentHost, 0, 0);
            root.Children.Add(bottomBarHost, 0, 1);
            root.Children.Add(PopupPresenter, 0, 0);
            Grid.SetRowSpan(PopupPresenter, 2);
            Content = root;

            BindingContext = this;
        }

        /// <summary>
        /// The DaguContentPage a page stands for: the page itself, or the current page of a
        /// navigation, tabbed or flyout (master-detail) page; null for any other page.
        /// </summary>
        internal static DaguContentPage Unwrap(Page page)
        {
            for (int depth = 0; page != null && depth < 10; depth++)
            {
                switch (page)
                {
                    case DaguContentPage dagu:
                        return dagu;
                    case NavigationPage navigationPage:
                        page = navigationPage.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        page = flyout.Detail;
                        break;
                    case TabbedPage tabbed:
                        page = tabbed.CurrentPage;
                        break;
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Toolbar items (and other commands using this as CanExecute) are enabled only while no
        /// dialog is shown over the page.
        /// </summary>
        public bool ToolbarItemCanExecute()
        {
            return PopupPresenter.Dialogs.Count == 0;
        }

        private void RefreshToolbarItems()
        {
            foreach (var item in ToolbarItems)
            {
                (item.Command as Command)?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Asks whether to enter (or leave) the debug mode and switches GlobalConfig.DEBUG on yes.
        /// </summary>
        public async Task ToogleDebugModus()
        {
            bool? answer = await PopupPresenter.ShowAlertDialog(Translator.Dic.Question,
                GlobalConfig.DEBUG ? Translator.Dic.ExitDebug : Translator.Dic.StartDebug,
                DialogButtonBar.TYPE.YES_NO, "fa-bug").ConfigureAwait(true);
            if (answer == true)
            {
                GlobalConfig.DEBUG = !GlobalConfig.DEBUG;
            }
        }

        /// <summary>
        /// Called when the user goes back from this page (back button); true lets the page go,
        /// false keeps it. Pages with unsaved changes override it to ask.
        /// </summary>
        public virtual Task<bool> OnNavigateBack()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// A shown dialog takes the back button first. Otherwise the page asks
        /// <see cref="OnNavigateBack"/> and pops itself on yes; a page that cannot be popped
        /// (root page) leaves the press to the system.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupPresenter.HandleBackButton())
            {
                return true;
            }
            // A page pushed on a navigation stack pops from it; the first page of a modal stack
            // closes the modal.
            bool pushed = Navigation.NavigationStack.Count > 1 && Navigation.NavigationStack.Last() == this;
            bool modal = !pushed && Navigation.ModalStack.Count > 0 && Unwrap(Navigation.ModalStack.Last()) == this;
            if (!modal && !pushed)
            {
                return base.OnBackButtonPressed();
            }
            GoBack(modal);
            return true;
        }

        private async void GoBack(bool modal)
        {
            try
            {
                if (!await OnNavigateBack().ConfigureAwait(true))
                {
                    return;
                }
                if (modal)
                {
                    await Navigation.PopModalAsync().ConfigureAwait(true);
                }
                else
                {
                    await Navigation.PopAsync().ConfigureAwait(true);
                }
            }
            catch (Exception e)
            {
                await PopupPresenter.ShowError(e).ConfigureAwait(true);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            lastAppeared = this;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PopupPresenter.OnPageDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            OnPropertyChanged(nameof(OrientationLandscape));
        }

        /// <summary>
        /// Losing the parent after having had one means the page was popped or removed: its
        /// dialogs close and PageTask completes.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null)
            {
                hadParent = true;
                return;
            }
            if (hadParent)
            {
                PopupPresenter.DismissAll();
                if (lastAppeared == this)
                {
                    lastAppeared = null;
                }
                pageTcs.TrySetResult(true);
            }
        }

        private void UpdateBottomBar()
        {
            bottomBarHost.Content = BottomBarContent;
            bottomBarHost.IsVisible = BottomBarVisible && BottomBarContent != null;
        }
    }
}
