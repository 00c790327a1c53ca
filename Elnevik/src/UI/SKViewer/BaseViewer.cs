using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Elnevik.UI.SKViewer
{
    /// <summary>
    /// Canvas view that shows content in its own coordinates ("map space", e.g. the pixels of an
    /// image) through a viewport of scale and offset (<see cref="Viewport"/>), with buttons drawn
    /// on top in screen space (canvas pixels). One finger pans and two fingers zoom; in
    /// <see cref="TouchMode.Paint"/> a finger on the content goes to <see cref="OnUserPaint"/>
    /// instead. Sizes given in device-independent units (<see cref="ButtonSize"/>,
    /// <see cref="ButtonPadding"/>) are multiplied by <see cref="density"/>.
    /// </summary>
    public abstract class BaseViewer : SKCanvasView
    {
        /// <summary>
        /// What a finger on the content does: pan and zoom (Normal) or paint (Paint).
        /// </summary>
        public enum TouchMode
        {
            Normal,
            Paint
        }

        /// <summary>
        /// Canvas pixels per device-independent unit, taken from the last canvas size and the
        /// view's size; 1 until a viewer has a size.
        /// </summary>
        public static float density = 1f;

        /// <summary>
        /// A finger that moves less than this (device-independent units) taps.
        /// </summary>
        private const float TapSlop = 10f;

        /// <summary>
        /// A tap held at least this long is a long tap.
        /// </summary>
        private const long LongTapMilliseconds = 500;

        private static readonly SKColor CanvasBackground = new SKColor(0x30, 0x30, 0x30);

        protected TouchMode touchMode = TouchMode.Normal;

        private readonly Dictionary<long, Finger> fingers = new Dictionary<long, Finger>();
        private ViewInfo viewport;
        private bool viewportValid;
        private bool darkOverlay;
        private Pinch pinch;

        protected BaseViewer()
        {
            EnableTouchEvents = true;
        }

        /// <summary>
        /// Space between buttons and to the canvas edges, in device-independent units.
        /// </summary>
        public float ButtonPadding { get; protected set; } = 10f;

        /// <summary>
        /// Edge length of a button, in device-independent units.
        /// </summary>
        public float ButtonSize { get; protected set; } = 40f;

        /// <summary>
        /// Canvas width in pixels; 0 before the view has a size.
        /// </summary>
        public float CanvasWidth { get; private set; }

        /// <summary>
        /// Canvas height in pixels; 0 before the view has a size.
        /// </summary>
        public float CanvasHeight { get; private set; }

        /// <summary>
        /// Text shown in place of the content while <see cref="Status"/> is ERROR.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Dims the whole canvas, e.g. while a dialog is open over it; touches are ignored
        /// meanwhile.
        /// </summary>
        public bool DarkOverlay
        {
            get
            {
                return darkOverlay;
            }
            set
            {
                darkOverlay = value;
                if (value)
                {
                    CancelTouches();
                }
                InvalidateSurface();
            }
        }

        /// <summary>
        /// Bounds of the scale while zooming with two fingers.
        /// </summary>
        public float MinScale { get; set; } = 0.1f;
        public float MaxScale { get; set; } = 10f;

        /// <summary>
        /// The current viewport; Scale is 0 while there is none (no size or no content yet).
        /// </summary>
        public ViewInfo Viewport
        {
            get
            {
                EnsureViewport();
                return viewport;
            }
        }

        public abstract ViewerStatus Status { get; }

        /// <summary>
        /// Draws the content in map space; the canvas is already transformed by the viewport.
        /// </summary>
        protected abstract void OnPaintContent(SKCanvas canvas);

        /// <summary>
        /// Draws the buttons in screen space, over the content.
        /// </summary>
        protected virtual void OnPaintUI(SKCanvas canvas)
        {
        }

        /// <summary>
        /// Whether a screen point lies on a button, so that a finger pressed there neither pans
        /// nor paints.
        /// </summary>
        protected virtual bool OnTraceUI(SKPoint screenSpacePoint)
        {
            return false;
        }

        /// <summary>
        /// A finger pressed at a screen point (longTap false), or a finger on the content released
        /// there after holding still for a while (longTap true). Returns true when the touch is
        /// consumed; otherwise the finger pans or, in paint mode, paints.
        /// </summary>
        protected virtual bool OnTouchUI(SKPoint screenSpacePoint, bool longTap)
        {
            return false;
        }

        /// <summary>
        /// In paint mode, the Pressed, Moved, Released and Cancelled events of a finger on the
        /// content, in map space.
        /// </summary>
        protected virtual void OnUserPaint(SKTouchAction action, SKPoint mapSpacePoint)
        {
        }

        /// <summary>
        /// The viewport that shows the whole content, or default while there is none; taken when
        /// the content or the canvas size changes (see <see cref="ResetViewport"/>).
        /// </summary>
        protected abstract ViewInfo GetBestFitSize();

        /// <summary>
        /// Lays out the buttons for the current canvas size; called whenever it changes.
        /// </summary>
        protected virtual void CalculateButtonSizesAndPositions()
        {
        }

        /// <summary>
        /// Goes back to the best-fit viewport at the next drawing or touch.
        /// </summary>
        public void ResetViewport()
        {
            viewportValid = false;
            InvalidateSurface();
        }

        /// <summary>
        /// Map space point shown at a screen point.
        /// </summary>
        public SKPoint ToMapSpace(SKPoint screenSpacePoint)
        {
            var view = Viewport;
            float scale = view.Scale > 0 ? view.Scale : 1f;
            return new SKPoint((screenSpacePoint.X - view.Offset.X) / scale, (screenSpacePoint.Y - view.Offset.Y) / scale);
        }

        /// <summary>
        /// Screen point at which a map space point is shown.
        /// </summary>
        public SKPoint ToScreenSpace(SKPoint mapSpacePoint)
        {
            var view = Viewport;
            float scale = view.Scale > 0 ? view.Scale : 1f;
            return new SKPoint(mapSpacePoint.X * scale + view.Offset.X, mapSpacePoint.Y * scale + view.Offset.Y);
        }

        /// <summary>
        /// The viewport that shows content (a map space rectangle) as large as the canvas allows,
        /// centred; default while the canvas or the content has no size.
        /// </summary>
        protected ViewInfo CalculateBestFitSize(SKRect content)
        {
            if (CanvasWidth <= 0 || CanvasHeight <= 0 || content.Width <= 0 || content.Height <= 0)
            {
                return default;
            }
            float scale = Math.Min(CanvasWidth / content.Width, CanvasHeight / content.Height);
            var offset = new SKPoint((CanvasWidth - content.Width * scale) / 2f - content.Left * scale,
                (CanvasHeight - content.Height * scale) / 2f - content.Top * scale);
            return new ViewInfo(scale, offset);
        }

        /// <summary>
        /// A rectangle from its edges, as given (no density applied).
        /// </summary>
        protected SKRect ScaleSKRect(float left, float top, float right, float bottom)
        {
            return new SKRect(left, top, right, bottom);
        }

        /// <summary>
        /// A rectangle in device-independent units converted to canvas pixels.
        /// </summary>
        protected SKRect DensityHelper(SKRect rect)
        {
            return new SKRect(rect.Left * density, rect.Top * density, rect.Right * density, rect.Bottom * density);
        }

        /// <summary>
        /// A button rectangle laid out from the left edge, mirrored to the same distance from the
        /// right edge.
        /// </summary>
        protected SKRect CalculateRightButton(SKRect rect)
        {
            return new SKRect(CanvasWidth - rect.Right, rect.Top, CanvasWidth - rect.Left, rect.Bottom);
        }

        /// <summary>
        /// Draws a rounded button with an icon path fitted into it. dark gives a dark background
        /// (for light icon colours), otherwise a light one; the icon is drawn in color, or in
        /// white on dark and black on light when color is null. An active button gets a frame
        /// in the icon colour.
        /// </summary>
        protected internal void DrawButton(SKCanvas canvas, SKRect rect, SKPath icon, SKColor? color, bool active, bool dark)
        {
            if (rect.IsEmpty)
            {
                return;
            }
            float radius = Math.Min(rect.Width, rect.Height) / 5f;
            byte alpha = (byte)(active ? 0xE6 : 0x99);
            var iconColor = color ?? (dark ? SKColors.White : SKColors.Black);
            using (var background = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
            {
                background.Color = dark ? new SKColor(0x20, 0x20, 0x20, alpha) : new SKColor(0xF0, 0xF0, 0xF0, alpha);
                canvas.DrawRoundRect(rect, radius, radius, background);
            }
            if (active)
            {
                float frame = Math.Max(1f, rect.Width / 16f);
                using (var border = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = frame, Color = iconColor })
                {
                    var inner = rect;
                    inner.Inflate(-frame / 2f, -frame / 2f);
                    canvas.DrawRoundRect(inner, radius, radius, border);
                }
            }
            if (icon == null || icon.IsEmpty)
            {
                return;
            }
            var bounds = icon.TightBounds;
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            var target = rect;
            target.Inflate(-rect.Width * 0.22f, -rect.Height * 0.22f);
            float scale = Math.Min(target.Width / bounds.Width, target.Height / bounds.Height);
            int save = canvas.Save();
            canvas.Translate(target.MidX, target.MidY);
            canvas.Scale(scale);
            canvas.Translate(-bounds.MidX, -bounds.MidY);
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = iconColor })
            {
                canvas.DrawPath(icon, paint);
            }
            canvas.RestoreToCount(save);
        }

        /// <summary>
        /// Draws a round colour button with a contrasting ring, thicker when active.
        /// </summary>
        protected internal void DrawColorButton(SKCanvas canvas, SKRect rect, SKColor color, bool active)
        {
            if (rect.IsEmpty)
            {
                return;
            }
            float ring = Math.Max(1f, rect.Width / (active ? 8f : 20f));
            float radius = Math.Min(rect.Width, rect.Height) * 0.4f;
            bool darkColor = color.Red + color.Green + color.Blue < 3 * 255 / 2;
            using (var fill = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = color })
            using (var border = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = ring, Color = darkColor ? SKColors.White : SKColors.Black })
            {
                canvas.DrawCircle(rect.MidX, rect.MidY, radius, fill);
                canvas.DrawCircle(rect.MidX, rect.MidY, radius, border);
            }
        }

        #region Drawing

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var size = CanvasSize;
            if (size.Width > 0 && size.Height > 0)
            {
                UpdateCanvasSize(size.Width, size.Height);
            }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            UpdateCanvasSize(e.Info.Width, e.Info.Height);
            var canvas = e.Surface.Canvas;
            canvas.Clear(CanvasBackground);

            if (Status == ViewerStatus.READY)
            {
                var view = Viewport;
                int save = canvas.Save();
                canvas.Translate(view.Offset.X, view.Offset.Y);
                if (view.Scale > 0)
                {
                    canvas.Scale(view.Scale);
                }
                OnPaintContent(canvas);
                canvas.RestoreToCount(save);
                OnPaintUI(canvas);
            }
            else
            {
                DrawMessage(canvas, ErrorMessage);
            }

            if (DarkOverlay)
            {
                using (var overlay = new SKPaint { Style = SKPaintStyle.Fill, Color = new SKColor(0, 0, 0, 0x99) })
                {
                    canvas.DrawRect(new SKRect(0, 0, e.Info.Width, e.Info.Height), overlay);
                }
            }
        }

        private void DrawMessage(SKCanvas canvas, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            using (var paint = new SKPaint { IsAntialias = true, Color = SKColors.White, TextSize = 16f * density, TextAlign = SKTextAlign.Center })
            {
                canvas.DrawText(message, CanvasWidth / 2f, CanvasHeight / 2f, paint);
            }
        }

        /// <summary>
        /// A new canvas size lays the buttons out again and refits the content.
        /// </summary>
        private void UpdateCanvasSize(float width, float height)
        {
            if (width == CanvasWidth && height == CanvasHeight)
            {
                return;
            }
            CanvasWidth = width;
            CanvasHeight = height;
            if (Width > 0)
            {
                density = (float)(width / Width);
            }
            viewportValid = false;
            CalculateButtonSizesAndPositions();
        }

        private void EnsureViewport()
        {
            if (viewportValid || CanvasWidth <= 0 || CanvasHeight <= 0 || Status != ViewerStatus.READY)
            {
                return;
            }
            var fit = GetBestFitSize();
            if (fit.Scale > 0)
            {
                viewport = fit;
                viewportValid = true;
            }
        }

        #endregion

        #region Touch

        private enum FingerRole
        {
            /// <summary>Consumed by a button.</summary>
            UI,
            Pan,
            Paint,
            Pinch,
            /// <summary>A further finger that takes no part.</summary>
            Ignored
        }

        private class Finger
        {
            public SKPoint Start;
            public SKPoint Last;
            public FingerRole Role;
            public bool Moved;
            public Stopwatch Held;
        }

        private class Pinch
        {
            public long FirstId, SecondId;
            public float Distance;
            public SKPoint Middle;
            public ViewInfo View;
        }

        protected override void OnTouch(SKTouchEventArgs e)
        {
            base.OnTouch(e);
            e.Handled = true;
            if (DarkOverlay || Status != ViewerStatus.READY)
            {
                // A dialog is open over the canvas, or there is no content: fingers may only
                // leave.
                if (e.ActionType == SKTouchAction.Released || e.ActionType == SKTouchAction.Cancelled)
                {
                    fingers.Remove(e.Id);
                }
                return;
            }
            switch (e.ActionType)
            {
                case SKTouchAction.Pressed:
                    Pressed(e.Id, e.Location);
                    break;
                case SKTouchAction.Moved:
                    if (e.InContact)
                    {
                        Moved(e.Id, e.Location);
                    }
                    break;
                case SKTouchAction.Released:
                    Released(e.Id, e.Location, false);
                    break;
                case SKTouchAction.Cancelled:
                    Released(e.Id, e.Location, true);
                    break;
            }
            InvalidateSurface();
        }

        private void Pressed(long id, SKPoint point)
        {
            if (fingers.ContainsKey(id))
            {
                Released(id, point, true);
            }
            var finger = new Finger { Start = point, Last = point, Held = Stopwatch.StartNew() };

            if (fingers.Count == 0)
            {
                if (OnTouchUI(point, false) || OnTraceUI(point))
                {
                    finger.Role = FingerRole.UI;
                }
                else if (touchMode == TouchMode.Paint)
                {
                    finger.Role = FingerRole.Paint;
                    OnUserPaint(SKTouchAction.Pressed, ToMapSpace(point));
                }
                else
                {
                    finger.Role = FingerRole.Pan;
                }
            }
            else
            {
                // A second finger turns a panning finger into a pinch; any other finger is left
                // out.
                var other = fingers.FirstOrDefault(f => f.Value.Role == FingerRole.Pan);
                if (fingers.Count == 1 && other.Value != null && touchMode == TouchMode.Normal)
                {
                    other.Value.Role = FingerRole.Pinch;
                    finger.Role = FingerRole.Pinch;
                    pinch = new Pinch
                    {
                        FirstId = other.Key,
                        SecondId = id,
                        Distance = SKPoint.Distance(other.Value.Last, point),
                        Middle = Middle(other.Value.Last, point),
                        View = Viewport
                    };
                }
                else
                {
                    finger.Role = FingerRole.Ignored;
                }
            }
            fingers[id] = finger;
        }

        private void Moved(long id, SKPoint point)
        {
            if (!fingers.TryGetValue(id, out var finger))
            {
                return;
            }
            var previous = finger.Last;
            finger.Last = point;
            if (SKPoint.Distance(finger.Start, point) > TapSlop * density)
            {
                finger.Moved = true;
            }

            switch (finger.Role)
            {
                case FingerRole.Paint:
                    OnUserPaint(SKTouchAction.Moved, ToMapSpace(point));
                    break;
                case FingerRole.Pan:
                    var view = Viewport;
                    if (view.Scale > 0)
                    {
                        viewport = new ViewInfo(view.Scale, new SKPoint(view.Offset.X + point.X - previous.X, view.Offset.Y + point.Y - previous.Y));
                    }
                    break;
                case FingerRole.Pinch:
                    UpdatePinch();
                    break;
            }
        }

        private void Released(long id, SKPoint point, bool cancelled)
        {
            if (!fingers.TryGetValue(id, out var finger))
            {
                return;
            }
            fingers.Remove(id);
            finger.Last = point;

            switch (finger.Role)
            {
                case FingerRole.Paint:
                    OnUserPaint(cancelled ? SKTouchAction.Cancelled : SKTouchAction.Released, ToMapSpace(point));
                    break;
                case FingerRole.Pan:
                    if (!cancelled && !finger.Moved && finger.Held.ElapsedMilliseconds >= LongTapMilliseconds)
                    {
                        OnTouchUI(point, true);
                    }
                    break;
                case FingerRole.Pinch:
                    // The finger left on the canvas goes on panning from where it is.
                    long otherId = pinch != null && pinch.FirstId == id ? pinch.SecondId : pinch?.FirstId ?? 0;
                    if (fingers.TryGetValue(otherId, out var other))
                    {
                        other.Role = FingerRole.Pan;
                        other.Moved = true;
                    }
                    pinch = null;
                    break;
            }
        }

        /// <summary>
        /// Ends every finger: a painting one as cancelled, the others without effect.
        /// </summary>
        private void CancelTouches()
        {
            foreach (var finger in fingers.Values.Where(f => f.Role == FingerRole.Paint).ToList())
            {
                OnUserPaint(SKTouchAction.Cancelled, ToMapSpace(finger.Last));
            }
            fingers.Clear();
            pinch = null;
        }

        private void UpdatePinch()
        {
            if (pinch == null || !fingers.TryGetValue(pinch.FirstId, out var first) || !fingers.TryGetValue(pinch.SecondId, out var second)
                || pinch.Distance <= 0 || pinch.View.Scale <= 0)
            {
                return;
            }
            float distance = SKPoint.Distance(first.Last, second.Last);
            var middle = Middle(first.Last, second.Last);
            float max = Math.Max(MinScale, MaxScale);
            float scale = Math.Max(MinScale, Math.Min(max, pinch.View.Scale * distance / pinch.Distance));
            // The map point that was under the fingers' middle at the start stays under it.
            var mapPoint = new SKPoint((pinch.Middle.X - pinch.View.Offset.X) / pinch.View.Scale, (pinch.Middle.Y - pinch.View.Offset.Y) / pinch.View.Scale);
            viewport = new ViewInfo(scale, new SKPoint(middle.X - mapPoint.X * scale, middle.Y - mapPoint.Y * scale));
        }

        private static SKPoint Middle(SKPoint a, SKPoint b)
        {
            return new SKPoint((a.X + b.X) / 2f, (a.Y + b.Y) / 2f);
        }

        #endregion
    }
}
