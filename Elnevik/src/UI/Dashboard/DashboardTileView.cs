using Elnevik.UIControl.Interfaces;
using System;
using Xamarin.Forms;

namespace Elnevik.UI.Dashboard
{
    /// <summary>
    /// One tile of the dashboard: title, icon (FontAwesome name such as "fa-folder"), count and
    /// status. The platform renderer draws it (Droid DashboardTileViewRenderer mirrors the bindable
    /// properties) and reports taps through InvokeClicked and InvokeLongClicked.
    /// </summary>
    public class DashboardTileView : View, IDashboardTile
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DashboardTileView), string.Empty);
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(DashboardTileView), string.Empty);
        /// <summary>
        /// -1 means that the count is being computed (the tile shows a spinner).
        /// </summary>
        public static readonly BindableProperty CountProperty = BindableProperty.Create(nameof(Count), typeof(long), typeof(DashboardTileView), 0L);
        public static readonly BindableProperty ShowCountProperty = BindableProperty.Create(nameof(ShowCount), typeof(bool), typeof(DashboardTileView), false);
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(DashboardTileStatus), typeof(DashboardTileView), DashboardTileStatus.OFFLINE);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DashboardTileView), Color.Black);
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(DashboardTileView), Color.Black);

        public event EventHandler Clicked;
        public event EventHandler LongClicked;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public long Count
        {
            get => (long)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public bool ShowCount
        {
            get => (bool)GetValue(ShowCountProperty);
            set => SetValue(ShowCountProperty, value);
        }

        public DashboardTileStatus Status
        {
            get => (DashboardTileStatus)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        /// <summary>
        /// Called by the renderer when the tile is tapped.
        /// </summary>
        public void InvokeClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by the renderer when the tile is pressed long.
        /// </summary>
        public void InvokeLongClicked()
        {
            LongClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
