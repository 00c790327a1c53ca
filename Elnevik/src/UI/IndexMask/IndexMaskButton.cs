/*
 * Renders one mask button as a horizontal row of an optional SVG icon followed by a Forms Button.
 * BuildButton copies the grid place, span, text and colours from an EcmClientMaskButton, and can
 * move the icon after the Button. MaskRow and MaskColumn are kept so the form that places the view
 * can read them.
 */
using System;
using Elnevik.UIControl.Interfaces;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// A button of a mask: icon and text on the button's cell colour. A tap raises Clicked (the
    /// rules of the button run).
    /// </summary>
    public class IndexMaskButton : ContentView, IMaskButton
    {
        private readonly SvgImageView icon;

        public event MaskButtonEventHandler Clicked;

        public IndexMaskButton()
        {
            // Stays hidden until BuildButton finds a non-blank iconCss.
            icon = new SvgImageView { WidthRequest = 20, HeightRequest = 20, VerticalOptions = LayoutOptions.Center, IsVisible = false };
            Button = new Button { HorizontalOptions = LayoutOptions.FillAndExpand };
            // Handlers receive this view rather than the inner Button, so they can read its
            // MaskRow and MaskColumn.
            Button.Clicked += (s, e) => Clicked?.Invoke(this);
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(4, 2),
                Children = { icon, Button }
            };
        }

        /// <summary>
        /// The Forms button behind the view.
        /// </summary>
        public Button Button { get; }

        public string Label
        {
            get => Button.Text;
            set => Button.Text = value;
        }

        public int MaskRow { get; set; }

        public int MaskColumn { get; set; }

        public void BuildButton(EcmClientMaskButton button)
        {
            if (button == null)
            {
                throw new ArgumentNullException(nameof(button));
            }
            MaskRow = button.maskRow;
            MaskColumn = button.maskColumn;
            // A colspan of 0 or below becomes a span of 1; a colspan of 3 spans three grid
            // columns.
            Grid.SetColumnSpan(this, Math.Max(1, button.colspan));
            Label = button.label;
            icon.Source = button.iconCss;
            icon.IsVisible = !string.IsNullOrWhiteSpace(button.iconCss);
            if (!string.IsNullOrWhiteSpace(button.iconColor))
            {
                // One colour drives both the icon and the button text, so they always match.
                Color iconColor = button.iconColor.ToColor(System.Drawing.Color.Black);
                icon.Color = iconColor;
                Button.TextColor = iconColor;
            }
            if (!string.IsNullOrWhiteSpace(button.cellColor))
            {
                // The colour is set on the Button and on this view, so the padding around the
                // Button shows the same colour.
                Color cellColor = button.cellColor.ToColor(System.Drawing.Color.Transparent);
                Button.BackgroundColor = cellColor;
                BackgroundColor = cellColor;
            }
            // The icon moves to the right of the text for iconPosition RIGHT.
            if (button.iconPosition?.ToUpperInvariant() == "RIGHT")
            {
                // Removing and re-adding the icon puts it after the Button in the row. The
                // comparison ignores case, so "right" also works.
                var stack = (StackLayout)Content;
                stack.Children.Remove(icon);
                stack.Children.Add(icon);
            }
        }
    }
}
