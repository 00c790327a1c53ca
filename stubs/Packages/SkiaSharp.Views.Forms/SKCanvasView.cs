// Stand-in for the package SkiaSharp.Views.Forms (SKCanvasView), which no registry here serves.
// Only the members that Elnevik uses; it draws into a raster SKSurface of SkiaSharp itself.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// A Forms view that lets its owner draw with SkiaSharp. There is no native view behind it:
    /// <see cref="InvalidateSurface"/> creates a raster <see cref="SKSurface"/> of the view's laid-out
    /// size (<see cref="CanvasSize"/>, one pixel per unit), raises <see cref="PaintSurface"/> on it at
    /// once and then disposes it. Touches come only through <see cref="SendTouch"/>, which stands
    /// in for the platform renderer.
    /// </summary>
    public class SKCanvasView : View
    {
        public static readonly BindableProperty IgnorePixelScalingProperty =
            BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false);

        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        /// <summary>
        /// Raised by <see cref="InvalidateSurface"/> with a surface of <see cref="CanvasSize"/>.
        /// </summary>
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Raised by <see cref="OnTouch"/> while <see cref="EnableTouchEvents"/> is set.
        /// </summary>
        public event EventHandler<SKTouchEventArgs> Touch;

        /// <summary>
        /// Kept for the callers; this stand-in has a density of 1, so the canvas has the same size
        /// either way.
        /// </summary>
        public bool IgnorePixelScaling
        {
            get { return (bool)GetValue(IgnorePixelScalingProperty); }
            set { SetValue(IgnorePixelScalingProperty, value); }
        }

        /// <summary>
        /// As with the real renderer, touches reach <see cref="Touch"/> only while this is set.
        /// </summary>
        public bool EnableTouchEvents
        {
            get { return (bool)GetValue(EnableTouchEventsProperty); }
            set { SetValue(EnableTouchEventsProperty, value); }
        }

        /// <summary>
        /// Size of the drawing surface in pixels: the laid-out Width and Height rounded to whole
        /// pixels; <see cref="SKSize.Empty"/> before the view has a size.
        /// </summary>
        public SKSize CanvasSize
        {
            get
            {
                var size = PixelSize();
                return new SKSize(size.Width, size.Height);
            }
        }

        /// <summary>
        /// Draws now: a raster surface of <see cref="CanvasSize"/> is created, handed to
        /// <see cref="OnPaintSurface"/> and disposed afterwards. Does nothing while the view has no
        /// size.
        /// </summary>
        public void InvalidateSurface()
        {
            var size = PixelSize();
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }
            var info = new SKImageInfo(size.Width, size.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                if (surface == null)
                {
                    return;
                }
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }

        /// <summary>
        /// Test hook in place of the platform renderer: hands a touch to <see cref="OnTouch"/>
        /// (which raises <see cref="Touch"/> unless overridden without calling the base), but only
        /// while <see cref="EnableTouchEvents"/> is set, as the real renderer does. The receiver
        /// reports through <see cref="SKTouchEventArgs.Handled"/>.
        /// </summary>
        public void SendTouch(SKTouchEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (!EnableTouchEvents)
            {
                return;
            }
            OnTouch(e);
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        protected virtual void OnTouch(SKTouchEventArgs e)
        {
            Touch?.Invoke(this, e);
        }

        private SKSizeI PixelSize()
        {
            if (Width <= 0 || Height <= 0)
            {
                return SKSizeI.Empty;
            }
            return new SKSizeI((int)Math.Round(Width), (int)Math.Round(Height));
        }
    }
}
