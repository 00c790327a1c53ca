/*
 * Stores a free-hand stroke as an ordered list of points and draws it as one open path with the
 * stroke paint from Shape. Bounds, HitTest, Offset and Scale all work on these points, and Bounds
 * and HitTest are widened by half the stroke width. Offset and Scale replace the list instead of
 * editing it, so a list obtained earlier through Points keeps the old positions.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// A free-hand line through the points a finger passed.
    /// </summary>
    public class PencilShape : Shape
    {
        private List<SKPoint> points = new List<SKPoint>();

        public IReadOnlyList<SKPoint> Points => points;

        public void AddPoint(SKPoint point)
        {
            points.Add(point);
        }

        public override SKRect Bounds
        {
            get
            {
                if (points.Count == 0)
                {
                    return SKRect.Empty;
                }
                // Example: points (10,20) and (30,5) with StrokeWidth 4 give (10,5,30,20).
                // Inflating by 2 on each side gives (8,3,32,22), so the whole stroke fits.
                var bounds = new SKRect(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
                bounds.Inflate(StrokeWidth / 2f, StrokeWidth / 2f);
                return bounds;
            }
        }

        public override void Draw(SKCanvas canvas)
        {
            if (points.Count == 0)
            {
                return;
            }
            using (var stroke = CreateStrokePaint())
            using (var path = new SKPath())
            {
                path.MoveTo(points[0]);
                foreach (var point in points.Skip(1))
                {
                    path.LineTo(point);
                }
                if (points.Count == 1)
                {
                    // A single point gets a zero-length segment so that the path has something for
                    // the stroke to draw.
                    path.LineTo(points[0]);
                }
                canvas.DrawPath(path, stroke);
            }
        }

        /// <summary>
        /// Near the line, not anywhere in its bounds.
        /// </summary>
        public override bool HitTest(SKPoint point, float tolerance)
        {
            float reach = tolerance + StrokeWidth / 2f;
            // A single point has no segment, so the distance to the point itself is used.
            if (points.Count == 1)
            {
                return SKPoint.Distance(points[0], point) <= reach;
            }
            // With no points this loop does not run and the result is false.
            for (int i = 1; i < points.Count; i++)
            {
                if (DistanceToSegment(point, points[i - 1], points[i]) <= reach)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Offset(float dx, float dy)
        {
            points = points.Select(p => new SKPoint(p.X + dx, p.Y + dy)).ToList();
        }

        public override void Scale(float factor, SKPoint center)
        {
            points = points.Select(p => ScalePoint(p, factor, center)).ToList();
        }

        public override Shape Clone()
        {
            var clone = (PencilShape)base.Clone();
            // The clone gets its own copy of the list, so adding points to either shape afterwards
            // leaves the other unchanged.
            clone.points = new List<SKPoint>(points);
            return clone;
        }

        private static float DistanceToSegment(SKPoint p, SKPoint a, SKPoint b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            // Both ends coincide (two equal points in a row), which would divide by zero below.
            if (lengthSquared == 0)
            {
                return SKPoint.Distance(p, a);
            }
            // t is the projection of p onto the segment as a fraction of its length, and it is
            // clamped to 0..1 so that the nearest point lies on the segment. Example: a (0,0), b
            // (10,0) and p (5,3) give t 0.5 and distance 3. p (15,4) gives t 1.5, which is clamped
            // to 1, and a distance to (10,0) of about 6.4.
            float t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared;
            t = System.Math.Max(0f, System.Math.Min(1f, t));
            return SKPoint.Distance(p, new SKPoint(a.X + t * dx, a.Y + t * dy));
        }
    }
}
