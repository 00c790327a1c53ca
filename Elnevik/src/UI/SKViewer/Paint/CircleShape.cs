using SkiaSharp;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// An ellipse inside a rectangle, drawn by dragging from one corner of that rectangle to the
    /// other.
    /// </summary>
    public class CircleShape : RectangleShape
    {
        protected override void DrawFigure(SKCanvas canvas, SKPaint paint)
        {
            canvas.DrawOval(Rect, paint);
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
    }
}
