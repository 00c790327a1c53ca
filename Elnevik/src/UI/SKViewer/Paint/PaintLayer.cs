using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// The shapes painted over the image of an <see cref="ImageViewer"/>, in map space (image
    /// pixels), with the tool (<see cref="Mode"/>) that touches use and an undo history. Sizes
    /// meant for the screen (line width, handles, new labels) are divided by the viewer's
    /// current scale, so they look the same at any zoom.
    /// </summary>
    public class PaintLayer
    {
        /// <summary>
        /// Look of the next shape: colour, line width in screen pixels, and fill.
        /// </summary>
        public class PaintOptions
        {
            public SKColor StrokeColor { get; set; } = SKColors.White;
            public float StrokeWidth { get; set; } = 2f;
            public bool Fill { get; set; }
        }

        #region Modes

        /// <summary>
        /// The tool that the touches on the content use.
        /// </summary>
        public abstract class PaintMode
        {
            internal virtual void OnUserPaint(PaintLayer layer, SKTouchAction action, SKPoint point)
            {
            }

            /// <summary>
            /// Draws what the tool is about to add (the shape being dragged).
            /// </summary>
            internal virtual void OnDraw(PaintLayer layer, SKCanvas canvas)
            {
            }
        }

        /// <summary>
        /// No tool: touches do nothing.
        /// </summary>
        public class NoneMode : PaintMode
        {
        }

        /// <summary>
        /// Selection without a selected shape: pressing on a shape selects it and starts moving
        /// it (<see cref="SelectMoveMode"/>).
        /// </summary>
        public class SelectActivationMode : PaintMode
        {
            internal override void OnUserPaint(PaintLayer layer, SKTouchAction action, SKPoint point)
            {
                if (action == SKTouchAction.Pressed)
                {
                    layer.SelectAt(action, point);
                }
            }
        }

        /// <summary>
        /// A shape is selected: dragging moves it, pressing elsewhere selects another shape or
        /// nothing.
        /// </summary>
        public class SelectMoveMode : PaintMode
        {
            private SKPoint? last;
            private bool recorded;

            internal override void OnUserPaint(PaintLayer layer, SKTouchAction action, SKPoint point)
            {
                switch (action)
                {
                    case SKTouchAction.Pressed:
                        if (layer.CurrentSelectedShape == null || !layer.HitsShape(layer.CurrentSelectedShape, point))
                        {
                            layer.SelectAt(action, point);
                            return;
                        }
                        last = point;
                        recorded = false;
                        break;
                    case SKTouchAction.Moved:
                        if (last == null || layer.CurrentSelectedShape == null)
                        {
                            return;
                        }
                        if (!recorded)
                        {
                            layer.Record();
                            recorded = true;
                        }
                        layer.CurrentSelectedShape.Offset(point.X - last.Value.X, point.Y - last.Value.Y);
                        last = point;
                        break;
                    default:
                        last = null;
                        break;
                }
            }
        }

        /// <summary>
        /// The selected shape is being resized: dragging away from its centre grows it, towards
        /// the centre shrinks it. The handle next to the shape ends this mode.
        /// </summary>
        public class SelectScaleMoveMode : PaintMode
        {
            private SKPoint? last;
            private SKPoint center;
            private bool recorded;

            internal override void OnUserPaint(PaintLayer layer, SKTouchAction action, SKPoint point)
            {
                var shape = layer.CurrentSelectedShape;
                if (shape == null)
                {
                    return;
                }
                switch (action)
                {
                    case SKTouchAction.Pressed:
                        last = point;
                        center = new SKPoint(shape.Bounds.MidX, shape.Bounds.MidY);
                        recorded = false;
                        break;
                    case SKTouchAction.Moved:
                        if (last == null)
                        {
                            return;
                        }
                        float before = SKPoint.Distance(last.Value, center);
                        float after = SKPoint.Distance(point, center);
                        if (before < 1f || after < 1f)
                        {
                            return;
                        }
                        if (!recorded)
                        {
                            layer.Record();
                            recorded = true;
                        }
                        shape.Scale(after / before, center);
                        last = point;
                        break;
                    default:
                        last = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Base of the tools that add a shape by dragging: Pressed starts it, Moved changes it,
        /// Released adds it unless it is too small, Cancelled drops it.
        /// </summary>
        public abstract class DrawActivationMode : PaintMode
        {
            private Shape current;
            private SKPoint start;

            protected abstract Shape Create(SKPoint start);

            protected abstract void Update(Shape shape, SKPoint start, SKPoint point);

            /// <summary>
            /// Whether the shape is worth keeping; minimum is a few screen pixels in map units.
            /// </summary>
            protected virtual bool IsUsable(Shape shape, float minimum)
            {
                var bounds = shape.Bounds;
                return bounds.Width - shape.StrokeWidth >= minimum || bounds.Height - shape.StrokeWidth >= minimum;
            }

            internal override void OnUserPaint(PaintLayer layer, SKTouchAction action, SKPoint point)
            {
                switch (action)
                {
                    case SKTouchAction.Pressed:
                        start = point;
                        current = Create(point);
                        current.Color = layer.Options.StrokeColor;
                        current.StrokeWidth = layer.Options.StrokeWidth / layer.ViewScale;
                        current.Fill = layer.Options.Fill;
                        Update(current, start, point);
                        break;
                    case SKTouchAction.Moved:
                        if (current != null)
                        {
                            Update(current, start, point);
                        }
                        break;
                    case SKTouchAction.Released:
                        if (current != null)
                        {
                            Update(current, start, point);
                            if (IsUsable(current, MinimumShapeSize * BaseViewer.density / layer.ViewScale))
                            {
                                layer.Add(current);
                            }
                        }
                        current = null;
                        break;
                    default:
                        current = null;
                        break;
                }
            }

            internal override void OnDraw(PaintLayer layer, SKCanvas canvas)
            {
                current?.Draw(canvas);
            }
        }

        public class DrawPencilActivationMode : DrawActivationMode
        {
            protected override Shape Create(SKPoint start)
            {
                return new PencilShape();
            }

            protected override void Update(Shape shape, SKPoint start, SKPoint point)
            {
                var pencil = (PencilShape)shape;
                if (pencil.Points.Count == 0 || pencil.Points[pencil.Points.Count - 1] != point)
                {
                    pencil.AddPoint(point);
                }
            }

            /// <summary>
            /// A line needs two points; its length does not matter.
            /// </summary>
            protected override bool IsUsable(Shape shape, float minimum)
            {
                return ((PencilShape)shape).Points.Count > 1;
            }
        }

        public class DrawRectangleActivationMode : DrawActivationMode
        {
            protected override Shape Create(SKPoint start)
            {
                return new RectangleShape();
            }

            protected override void Update(Shape shape, SKPoint start, SKPoint point)
            {
                ((RectangleShape)shape).SetCorners(start, point);
            }
        }

        public class DrawCircleActivationMode : DrawActivationMode
        {
            protected override Shape Create(SKPoint start)
            {
                return new CircleShape();
            }

            protected override void Update(Shape shape, SKPoint start, SKPoint point)
            {
                ((CircleShape)shape).SetCorners(start, point);
            }
        }

        #endregion

        /// <summary>
        /// Shapes smaller than this (screen pixels per density unit) in both directions are not
        /// added, so a tap adds nothing.
        /// </summary>
        private const float MinimumShapeSize = 4f;

        /// <summary>
        /// How far from a shape a touch still hits it, in device-independent units.
        /// </summary>
        private const float TouchTolerance = 12f;

        /// <summary>
        /// Text size of a new label on the screen, in device-independent units.
        /// </summary>
        private const float LabelTextSize = 24f;

        private readonly ImageViewer viewer;
        private readonly List<Shape> shapes = new List<Shape>();
        private readonly Stack<List<Shape>> history = new Stack<List<Shape>>();
        private PaintMode mode = new NoneMode();
        private bool labelDrawing;

        public PaintLayer(ImageViewer viewer)
        {
            this.viewer = viewer ?? throw new ArgumentNullException(nameof(viewer));
        }

        public PaintOptions Options { get; } = new PaintOptions();

        /// <summary>
        /// The tool for the next touches. Any mode but moving or resizing the selected shape
        /// drops the selection.
        /// </summary>
        public PaintMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value ?? new NoneMode();
                if (!(mode is SelectMoveMode) && !(mode is SelectScaleMoveMode))
                {
                    CurrentSelectedShape = null;
                }
            }
        }

        /// <summary>
        /// The shapes, bottom first.
        /// </summary>
        public IReadOnlyList<Shape> Shapes => shapes;

        /// <summary>
        /// The selected shape, or null; it has handles to delete and resize it (labels also bold
        /// and italic).
        /// </summary>
        public Shape CurrentSelectedShape { get; private set; }

        public bool Empty => shapes.Count == 0;

        public bool CanUndo => history.Count > 0;

        public bool IsInPencilDrawMode => mode is DrawPencilActivationMode;
        public bool IsInRectangleDrawMode => mode is DrawRectangleActivationMode;
        public bool IsInCircleDrawMode => mode is DrawCircleActivationMode;
        public bool IsInSelectionMode => mode is SelectActivationMode || mode is SelectMoveMode || mode is SelectScaleMoveMode;

        /// <summary>
        /// While a label is being written (between <see cref="BeginLabelDrawing"/> and
        /// <see cref="EndLabelDrawing"/>); touches do nothing meanwhile.
        /// </summary>
        public bool IsInLabelDrawMode => labelDrawing;

        /// <summary>
        /// The viewer's scale, 1 while it has none.
        /// </summary>
        internal float ViewScale
        {
            get
            {
                float scale = viewer.Viewport.Scale;
                return scale > 0 ? scale : 1f;
            }
        }

        /// <summary>
        /// Goes back to the shapes before the last change (add, move, resize, delete, clear,
        /// bold or italic); the selection is dropped.
        /// </summary>
        public void Undo()
        {
            if (history.Count == 0)
            {
                return;
            }
            shapes.Clear();
            shapes.AddRange(history.Pop());
            CurrentSelectedShape = null;
            if (mode is SelectMoveMode || mode is SelectScaleMoveMode)
            {
                mode = new SelectActivationMode();
            }
        }

        /// <summary>
        /// Removes every shape; undo brings them back.
        /// </summary>
        public void Clear()
        {
            if (shapes.Count == 0)
            {
                return;
            }
            Record();
            shapes.Clear();
            CurrentSelectedShape = null;
            if (IsInSelectionMode)
            {
                mode = new SelectActivationMode();
            }
        }

        /// <summary>
        /// Drops every shape and the undo history, e.g. for a new image.
        /// </summary>
        public void Reset()
        {
            shapes.Clear();
            history.Clear();
            Mode = new NoneMode();
        }

        /// <summary>
        /// A touch at a map point on one of the selected shape's handles: delete, resize (and
        /// the end of resizing), bold and italic. Returns whether a handle was hit.
        /// </summary>
        public bool HandleObjectTouch(SKPoint mapSpacePoint)
        {
            var handle = ObjectHandles().FirstOrDefault(h => h.Rect.Contains(mapSpacePoint));
            if (handle == null)
            {
                return false;
            }
            var shape = CurrentSelectedShape;
            switch (handle.Kind)
            {
                case HandleKind.Delete:
                    Record();
                    shapes.Remove(shape);
                    Mode = new SelectActivationMode();
                    break;
                case HandleKind.Scale:
                    mode = new SelectScaleMoveMode();
                    break;
                case HandleKind.ScaleEnd:
                    mode = new SelectMoveMode();
                    break;
                case HandleKind.Bold:
                    Record();
                    ((Label)shape).Bold = !((Label)shape).Bold;
                    break;
                case HandleKind.Italic:
                    Record();
                    ((Label)shape).Italic = !((Label)shape).Italic;
                    break;
            }
            return true;
        }

        public void BeginLabelDrawing()
        {
            labelDrawing = true;
        }

        public void EndLabelDrawing()
        {
            labelDrawing = false;
            viewer.InvalidateSurface();
        }

        /// <summary>
        /// Adds a label in the middle of an image of the given size, at a text size that reads
        /// well at the current zoom, and selects it so that it can be moved at once. A label
        /// without text is not added.
        /// </summary>
        public void AddLabel(Label label, float imageWidth, float imageHeight)
        {
            if (label == null || string.IsNullOrEmpty(label.Text))
            {
                return;
            }
            label.FontSize = LabelTextSize * BaseViewer.density / ViewScale;
            label.Fill = Options.Fill;
            label.Position = new SKPoint(imageWidth / 2f, imageHeight / 2f);
            Add(label);
            mode = new SelectMoveMode();
            CurrentSelectedShape = label;
        }

        public void OnUserPaint(SKTouchAction action, SKPoint mapSpacePoint)
        {
            if (labelDrawing)
            {
                return;
            }
            mode.OnUserPaint(this, action, mapSpacePoint);
        }

        /// <summary>
        /// Draws the shapes into a canvas in map space. For the screen (forExport false) also the
        /// shape being drawn and the selection with its handles; an export gets the shapes only.
        /// </summary>
        public void OnDraw(SKCanvas canvas, bool forExport)
        {
            foreach (var shape in shapes)
            {
                shape.Draw(canvas);
            }
            if (forExport)
            {
                return;
            }
            mode.OnDraw(this, canvas);
            if (CurrentSelectedShape != null)
            {
                DrawSelection(canvas, CurrentSelectedShape);
            }
        }

        #region Helpers

        /// <summary>
        /// Keeps the current shapes for <see cref="Undo"/>, before a change.
        /// </summary>
        internal void Record()
        {
            history.Push(shapes.Select(s => s.Clone()).ToList());
        }

        internal void Add(Shape shape)
        {
            Record();
            shapes.Add(shape);
        }

        internal bool HitsShape(Shape shape, SKPoint point)
        {
            return shape.HitTest(point, TouchTolerance * BaseViewer.density / ViewScale);
        }

        /// <summary>
        /// Selects the topmost shape at the point and hands the touch to
        /// <see cref="SelectMoveMode"/>, so that it moves at once; with no shape there the
        /// selection is dropped.
        /// </summary>
        internal void SelectAt(SKTouchAction action, SKPoint point)
        {
            var hit = shapes.LastOrDefault(s => HitsShape(s, point));
            if (hit == null)
            {
                Mode = new SelectActivationMode();
                return;
            }
            var move = new SelectMoveMode();
            mode = move;
            CurrentSelectedShape = hit;
            move.OnUserPaint(this, action, point);
        }

        private enum HandleKind
        {
            Delete,
            Scale,
            ScaleEnd,
            Bold,
            Italic
        }

        private class Handle
        {
            public HandleKind Kind;
            public SKRect Rect;
            public SKPath Icon;
            public bool Active;
        }

        /// <summary>
        /// The handles of the selected shape in map space: the viewer's object button rectangles
        /// (screen pixels, laid out from 0,0) put in a row just above the shape, or below it when
        /// there is no room above on the screen.
        /// </summary>
        private List<Handle> ObjectHandles()
        {
            var handles = new List<Handle>();
            var shape = CurrentSelectedShape;
            if (shape == null || !IsInSelectionMode)
            {
                return handles;
            }
            if (mode is SelectScaleMoveMode)
            {
                handles.Add(new Handle { Kind = HandleKind.ScaleEnd, Rect = viewer.ObjectScaleEndButton, Icon = viewer.ScaleEndIcon });
            }
            else
            {
                var label = shape as Label;
                handles.Add(new Handle { Kind = HandleKind.Delete, Rect = viewer.ObjectDeleteButton, Icon = viewer.ClearIcon });
                handles.Add(new Handle { Kind = HandleKind.Scale, Rect = viewer.ObjectScaleButton, Icon = label != null ? viewer.FontScaleIcon : viewer.ScaleIcon });
                if (label != null)
                {
                    handles.Add(new Handle { Kind = HandleKind.Bold, Rect = viewer.ObjectFontBoldButton, Icon = viewer.FontBoldIcon, Active = label.Bold });
                    handles.Add(new Handle { Kind = HandleKind.Italic, Rect = viewer.ObjectFontItalicButton, Icon = viewer.FontItalicIcon, Active = label.Italic });
                }
            }

            float scale = ViewScale;
            float gap = 4f * BaseViewer.density / scale;
            float rowHeight = handles.Max(h => h.Rect.Bottom) / scale;
            var bounds = shape.Bounds;
            float top = bounds.Top - gap - rowHeight;
            if (viewer.ToScreenSpace(new SKPoint(bounds.Left, top)).Y < 0)
            {
                top = bounds.Bottom + gap;
            }
            foreach (var handle in handles)
            {
                var r = handle.Rect;
                handle.Rect = new SKRect(bounds.Left + r.Left / scale, top + r.Top / scale, bounds.Left + r.Right / scale, top + r.Bottom / scale);
            }
            return handles;
        }

        private void DrawSelection(SKCanvas canvas, Shape shape)
        {
            float scale = ViewScale;
            var bounds = shape.Bounds;
            bounds.Inflate(4f * BaseViewer.density / scale, 4f * BaseViewer.density / scale);
            float dash = 6f * BaseViewer.density / scale;
            using (var under = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 1.5f * BaseViewer.density / scale, Color = SKColors.Black })
            using (var over = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = 1.5f * BaseViewer.density / scale, Color = SKColors.White })
            using (var effect = SKPathEffect.CreateDash(new[] { dash, dash }, 0))
            {
                over.PathEffect = effect;
                canvas.DrawRect(bounds, under);
                canvas.DrawRect(bounds, over);
            }
            foreach (var handle in ObjectHandles())
            {
                viewer.DrawButton(canvas, handle.Rect, handle.Icon, null, handle.Active, true);
            }
        }

        #endregion
    }
}
