using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// A FontAwesome icon (see <see cref="SvgImageView"/>) that can be tapped. A touch that is
    /// pressed and released on the button raises <see cref="Clicked"/>, as does
    /// <see cref="SendClicked"/>; neither does anything while the button is disabled, and a
    /// disabled button draws its icon in <see cref="DisabledColor"/>.
    /// </summary>
    public class SvgButton : SvgImageView
    {
        public static readonly BindableProperty DisabledColorProperty =
            BindableProperty.Create(nameof(DisabledColor), typeof(Color), typeof(SvgButton), Color.LightGray, propertyChanged: (b, o, n) => ((SvgButton)b).InvalidateSurface());

        public static readonly BindableProperty TagProperty =
            BindableProperty.Create(nameof(Tag), typeof(object), typeof(SvgButton), null);

        /// <summary>
        /// Colour of the icon while IsEnabled is false.
        /// </summary>
        public Color DisabledColor
        {
            get => (Color)GetValue(DisabledColorProperty);
            set => SetValue(DisabledColorProperty, value);
        }

        /// <summary>
        /// Any object the owner wants to find again in the Clicked handler (e.g. the row's item).
        /// </summary>
        public object Tag
        {
            get => GetValue(TagProperty);
            set => SetValue(TagProperty, value);
        }

        public event EventHandler Clicked;

        /// <summary>
        /// Id of the finger that pressed the button, while it is held down.
        /// </summary>
        private long? pressedId;

        public SvgButton()
        {
            EnableTouchEvents = true;
        }

        protected override Color IconColor => IsEnabled ? Color : DisabledColor;

        /// <summary>
        /// The icon is dimmed while the button is held down.
        /// </summary>
        protected override float IconOpacity => pressedId != null ? 0.5f : 1f;

        /// <summary>
        /// Raises <see cref="Clicked"/> unless the button is disabled, as a tap would.
        /// </summary>
        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTouch(SKTouchEventArgs e)
        {
            base.OnTouch(e);
            switch (e.ActionType)
            {
                case SKTouchAction.Pressed:
                    if (IsEnabled)
                    {
                        pressedId = e.Id;
                        InvalidateSurface();
                    }
                    // Claiming the press is what brings the Moved and Released events.
                    e.Handled = IsEnabled;
                    break;
                case SKTouchAction.Released:
                    if (pressedId == e.Id)
                    {
                        pressedId = null;
                        InvalidateSurface();
                        if (IsInside(e.Location))
                        {
                            SendClicked();
                        }
                    }
                    e.Handled = true;
                    break;
                case SKTouchAction.Cancelled:
                case SKTouchAction.Exited:
                    if (pressedId == e.Id)
                    {
                        pressedId = null;
                        InvalidateSurface();
                    }
                    break;
            }
        }

        /// <summary>
        /// Whether a point in canvas pixels lies on the button.
        /// </summary>
        private bool IsInside(SKPoint location)
        {
            var size = CanvasSize;
            if (size.Width <= 0 || size.Height <= 0)
            {
                // Without a size there is nothing to compare with; the press counts.
                return true;
            }
            return location.X >= 0 && location.Y >= 0 && location.X <= size.Width && location.Y <= size.Height;
        }
    }
}
