using SkiaSharp;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// An ellipse inside a rectangle, drawn by dragging from one corner of that rectangle to the
    /// other.
    /// </summary>
    public class CircleShape : Shape
    {
        public SKRect Rect { get; set; }

        /// <summary>
        /// Sets the enclosing rectangle spanned by two corners, in either order.
        /// </summary>
        public void SetCorners(SKPoint a, SKPoint b)
        {
            Rect = Span(a, b);
        }

        public override SKRect Bounds
        {
            get
            {
                var bounds = Rect;
                bounds.Inflate(StrokeWidth / 2f, StrokeWidth / 2f);
                return bounds;
            }
        }

        public override void Draw(SKCanvas canvas)
        {
            if (Fill)
            {
                using (var fill = CreateFillPaint())
                {
                    canvas.DrawOval(Rect, fill);
                }
            }
            using (var stroke = CreateStrokePaint())
            {
                canvas.DrawOval(Rect, stroke);
            }
        }

        /// <summary>
        /// Inside the ellipse grown by tolerance.
        /// </summary>
        public override bool HitTest(SKPoint point, float tolerance)
        {
            float rx = Rect.Width / 2f + StrokeWidth / 2f + tolerance;
            float ry = Rect.Height / 2f + StrokeWidth / 2f + tolerance;
            float dx = (point.X - Rect.MidX) / rx;
            float dy = (point.Y - Rect.MidY) / ry;
            return dx * dx + dy * dy <= 1f;
        }

        public override void Offset(float dx, float dy)
        {
            var rect = Rect;
            rect.Offset(dx, dy);
            Rect = rect;
        }

        public override void Scale(float factor, SKPoint center)
        {
            Rect = ScaleRect(Rect, factor, center);
        }
    }
}
