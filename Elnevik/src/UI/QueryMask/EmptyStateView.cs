/*
 * Shows an icon and a hint centred over an empty list, plus a button whose visibility follows the
 * IsHybridEnabled bindable property through its change callback. A click on that button is
 * re-raised as OnlineButtonClicked with this view as the sender.
 */
using System;
using Xamarin.Forms;

namespace Elnevik.UI.QueryMask
{
    /// <summary>
    /// "No data" hint over an empty query list. With IsHybridEnabled it also offers a button that
    /// continues the search online (OnlineButtonClicked).
    /// </summary>
    public class EmptyStateView : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes. The default false matches the button's
        /// initial IsVisible, so a view that never sets the property keeps the button hidden.
        /// </summary>
        public static readonly BindableProperty IsHybridEnabledProperty =
            BindableProperty.Create(nameof(IsHybridEnabled), typeof(bool), typeof(EmptyStateView), false,
                propertyChanged: (bindable, oldValue, newValue) => ((EmptyStateView)bindable).onlineButton.IsVisible = (bool)newValue);

        public bool IsHybridEnabled
        {
            get => (bool)GetValue(IsHybridEnabledProperty);
            set => SetValue(IsHybridEnabledProperty, value);
        }

        public event EventHandler OnlineButtonClicked;

        private readonly Button onlineButton;

        public EmptyStateView()
        {
            // Created before Content is built, because both the change callback and the Children
            // list below refer to this field.
            onlineButton = new Button
            {
                Text = Translator.Dic.SearchOnline,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
            };
            // Re-raised with this view as the sender and empty arguments, so handlers never see
            // the button itself.
            onlineButton.Clicked += (sender, args) => OnlineButtonClicked?.Invoke(this, EventArgs.Empty);

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 12,
                Children =
                {
                    new SvgImageView
                    {
                        Source = "fa-inbox",
                        Color = Color.LightGray,
                        WidthRequest = 60,
                        HeightRequest = 60,
                        HorizontalOptions = LayoutOptions.Center,
                    },
                    new Label
                    {
                        Text = Translator.Dic.EmptyStateHint,
                        TextColor = Color.Gray,
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                    onlineButton,
                },
            };
        }
    }
}
