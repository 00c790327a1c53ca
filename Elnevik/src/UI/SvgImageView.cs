using System;
using System.Runtime.CompilerServices;
using Elnevik.Tools;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// Shows a FontAwesome icon: <see cref="Source"/> is the icon name ("fa-bell"), which
    /// <see cref="FontAwesomeUtils.ToSvgFileName"/> maps to an embedded SVG. The icon is drawn in
    /// <see cref="Color"/>, as large as fits inside the view less its <see cref="Padding"/>, centred
    /// and with its proportions kept. It has no size of its own, so callers give WidthRequest and
    /// HeightRequest.
    /// </summary>
    public class SvgImageView : SKCanvasView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(SvgImageView), null, propertyChanged: (b, o, n) => ((SvgImageView)b).LoadIcon());

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SvgImageView), Color.Black, propertyChanged: (b, o, n) => ((SvgImageView)b).InvalidateSurface());

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(SvgImageView), default(Thickness), propertyChanged: (b, o, n) => ((SvgImageView)b).InvalidateSurface());

        /// <summary>
        /// Icon name such as "fa-bell"; null or empty draws nothing.
        /// </summary>
        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Space between the view's edges and the icon.
        /// </summary>
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// The embedded SVG file the icon comes from, e.g. "bell.svg" ("question.svg" for an
        /// unknown name); null while no Source is set.
        /// </summary>
        public string SvgFileName { get; private set; }

        private SKPath iconPath;
        private SKRect iconFrame;

        /// <summary>
        /// The colour the icon is drawn in now.
        /// </summary>
        protected virtual Color IconColor => Color;

        /// <summary>
        /// Opacity of the icon, 0 to 1, on top of the colour's own alpha.
        /// </summary>
        protected virtual float IconOpacity => 1f;

        private void LoadIcon()
        {
            iconPath?.Dispose();
            iconPath = null;
            SvgFileName = null;
            if (!string.IsNullOrEmpty(Source))
            {
                SvgFileName = FontAwesomeUtils.Current.ToSvgFileName(Source);
                iconPath = SvgUtils.LoadSvg(SvgFileName, out iconFrame);
            }
            InvalidateSurface();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                InvalidateSurface();
            }
        }

        /// <summary>
        /// Draws the icon; PaintSurface subscribers are called afterwards and draw on top.
        /// </summary>
        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);
            DrawIcon(canvas, e.Info);
            base.OnPaintSurface(e);
        }

        private void DrawIcon(SKCanvas canvas, SKImageInfo info)
        {
            if (iconPath == null || iconPath.IsEmpty || iconFrame.Width <= 0 || iconFrame.Height <= 0 || Width <= 0)
            {
                return;
            }

            // Pixels per layout unit: the canvas may be larger than the view on dense screens.
            float density = (float)(info.Width / Width);
            var padding = Padding;
            var rect = new SKRect(
                (float)padding.Left * density,
                (float)padding.Top * density,
                info.Width - (float)padding.Right * density,
                info.Height - (float)padding.Bottom * density);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            float scale = Math.Min(rect.Width / iconFrame.Width, rect.Height / iconFrame.Height);
            var color = IconColor.ToSKColor();
            using (var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
                Color = color.WithAlpha((byte)(color.Alpha * Math.Max(0f, Math.Min(1f, IconOpacity)))),
            })
            {
                canvas.Save();
                canvas.Translate(rect.MidX, rect.MidY);
                canvas.Scale(scale);
                canvas.Translate(-iconFrame.MidX, -iconFrame.MidY);
                canvas.DrawPath(iconPath, paint);
                canvas.Restore();
            }
        }
    }
}
