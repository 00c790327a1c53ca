using System;
using SkiaSharp;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// Something painted on a <see cref="PaintLayer"/>, in map space (the pixels of the image).
    /// </summary>
    public abstract class Shape
    {
        public SKColor Color { get; set; } = SKColors.White;

        /// <summary>
        /// Line width in map units.
        /// </summary>
        public float StrokeWidth { get; set; } = 2f;

        /// <summary>
        /// Outlines get a translucent fill of their colour; labels a contrasting background.
        /// </summary>
        public bool Fill { get; set; }

        /// <summary>
        /// The area the shape covers, lines included.
        /// </summary>
        public abstract SKRect Bounds { get; }

        public abstract void Draw(SKCanvas canvas);

        /// <summary>
        /// Whether a point lies on the shape or within tolerance of it.
        /// </summary>
        public virtual bool HitTest(SKPoint point, float tolerance)
        {
            var bounds = Bounds;
            bounds.Inflate(tolerance, tolerance);
            return bounds.Contains(point);
        }

        public abstract void Offset(float dx, float dy);

        /// <summary>
        /// Grows (factor above 1) or shrinks the shape around center.
        /// </summary>
        public abstract void Scale(float factor, SKPoint center);

        /// <summary>
        /// An independent copy, for the undo history.
        /// </summary>
        public virtual Shape Clone()
        {
            return (Shape)MemberwiseClone();
        }

        protected SKPaint CreateStrokePaint()
        {
            return new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = StrokeWidth,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Round,
                Color = Color
            };
        }

        protected SKPaint CreateFillPaint()
        {
            return new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = Color.WithAlpha(0x40) };
        }

        protected static SKPoint ScalePoint(SKPoint point, float factor, SKPoint center)
        {
            return new SKPoint(center.X + (point.X - center.X) * factor, center.Y + (point.Y - center.Y) * factor);
        }

        protected static SKRect ScaleRect(SKRect rect, float factor, SKPoint center)
        {
            var topLeft = ScalePoint(new SKPoint(rect.Left, rect.Top), factor, center);
            var bottomRight = ScalePoint(new SKPoint(rect.Right, rect.Bottom), factor, center);
            return new SKRect(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y).Standardized;
        }

        /// <summary>
        /// The rectangle spanned by two corners, in either order.
        /// </summary>
        protected static SKRect Span(SKPoint a, SKPoint b)
        {
            return new SKRect(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }
    }
}
