/*
 * Renders one MenuEntry as a clickable row with an SVG icon followed by a text label. Setting
 * Model copies the entry's Text, Icon and Color into bindable properties, and OnPropertyChanged
 * pushes each of those into the label or icon. Because of this chain, the row shows nothing until
 * the constructor assigns Model as its last step.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;

namespace Elnevik.UI.PopupMenu
{
    public class PopupMenuEntryView : ClickableContentView
    {
        /// <summary>
        /// The DarkGray default matters: bindable properties notify only when the value changes, so
        /// a Model color equal to the current Color raises no change and the icon keeps its initial
        /// black.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(PopupMenuEntryView));
        public static BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(string), typeof(PopupMenuEntryView));
        public static BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(PopupMenuEntryView), Color.DarkGray);
        public static BindableProperty ModelProperty = BindableProperty.Create("Model", typeof(MenuEntry), typeof(PopupMenuEntryView));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public MenuEntry Model { get => (MenuEntry)GetValue(ModelProperty); set => SetValue(ModelProperty, value); }

        Label label;
        SvgImageView icon;

        public PopupMenuEntryView(MenuEntry entry)
        {
            icon = new SvgImageView
            {
                Color = Color.Black,
                Padding = 5,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 30,
                HeightRequest = 30,
            };
            // Text is still its null default here; the real text arrives when Model is set at the
            // end of the constructor.
            label = new Label
            {
                Text = Text,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };
            stack.Children.Add(icon);

            stack.Children.Add(label);
            Content = stack;

            // Only on UWP is a tap recognizer added to the inner stack, calling InvokeClicked so a
            // tap on the icon or label counts as a click.
            if (Device.RuntimePlatform == Device.UWP)
            {
                Content.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(InvokeClicked)
                });
            }
            // 12 units left and right, 8 top and bottom.
            Padding = new Thickness(12, 8);

            // Must come after the label and icon exist, because the change handler writes into
            // them.
            Model = entry;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TextProperty.PropertyName)
            {
                label.Text = Text;
            }
            if (propertyName == IconProperty.PropertyName)
            {
                icon.Source = Icon;
            }
            if (propertyName == ColorProperty.PropertyName)
            {
                icon.Color = Color;
            }
            // Model must not be null when set, since its members are read without a check; each
            // assignment below re-enters this method for its own property and updates the label or
            // icon.
            if (propertyName == ModelProperty.PropertyName)
            {
                Text = Model.Text;
                Icon = Model.Icon;
                Color = Model.Color;
            }
        }
    }
}
