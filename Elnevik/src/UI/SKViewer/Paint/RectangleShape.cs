/*
 * Holds a rectangle and draws it with an optional fill and always an outline, using the paints
 * that Shape creates. Offset and Scale move Rect. Bounds is Rect widened by half the stroke width,
 * because the outline is centred on the edge.
 */
using SkiaSharp;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// A rectangle, drawn by dragging from one corner to the other.
    /// </summary>
    public class RectangleShape : Shape
    {
        public SKRect Rect { get; set; }

        /// <summary>
        /// Sets the rectangle spanned by two corners, in either order.
        /// </summary>
        public void SetCorners(SKPoint a, SKPoint b)
        {
            Rect = Span(a, b);
        }

        public override SKRect Bounds
        {
            get
            {
                // SKRect is a struct, so Inflate changes this copy and leaves Rect unchanged.
                var bounds = Rect;
                bounds.Inflate(StrokeWidth / 2f, StrokeWidth / 2f);
                return bounds;
            }
        }

        public override void Draw(SKCanvas canvas)
        {
            // The fill is drawn before the stroke so that the outline stays on top. DrawFigure
            // lets a subclass change the figure while keeping this order.
            if (Fill)
            {
                using (var fill = CreateFillPaint())
                {
                    DrawFigure(canvas, fill);
                }
            }
            using (var stroke = CreateStrokePaint())
            {
                DrawFigure(canvas, stroke);
            }
        }

        protected virtual void DrawFigure(SKCanvas canvas, SKPaint paint)
        {
            canvas.DrawRect(Rect, paint);
        }

        public override void Offset(float dx, float dy)
        {
            // The rect is copied, moved and assigned back, because calling Offset on the property
            // would only move a temporary copy.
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
