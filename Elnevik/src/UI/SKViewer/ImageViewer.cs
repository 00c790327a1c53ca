/*
 * Shows a source image and, when editing is allowed, lets the user paint pencil strokes,
 * rectangles, circles and labels over it. The image is drawn in map space with the paint layer on
 * top. The toolbar, tool buttons and colour swatches are drawn and hit-tested in screen space, and
 * their rectangles are recomputed when the canvas gets its size. A tap on the edit button toggles
 * paint mode, which also switches the base touch mode. In paint mode, taps on tool and colour
 * buttons set the paint layer's mode and drawing options, and other taps go to the paint layer in
 * map space. Save flattens image and shapes into a new bitmap and hands it to the source to encode
 * and write back.
 */
using System;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using Elnevik.UI.SKViewer.Paint;
using System.Linq;
using Elnevik.Tools;

namespace Elnevik.UI.SKViewer
{
    public class ImageViewer : BaseViewer
    {
        /// <summary>
        /// Icon outlines are loaded once in the constructor; the matching rectangles say where each
        /// one is drawn and tapped.
        /// </summary>
        private readonly SKPath undoIcon, pencilIcon, rectIcon, circleIcon, labelIcon, editIcon;
        private SKRect undoButton, clearButton, editButton, pencilButton, rectButton, circleButton, labelButton;
        protected bool paintModeActive;
        protected PaintLayer paintLayer;

        /// <summary>
        /// The swatch palette in display order; CalculateButtonSizesAndPositions lays out one
        /// button per entry.
        /// </summary>
        private static readonly SKColor[] Colors = new[] { Xamarin.Forms.Color.White, Xamarin.Forms.Color.Silver, Xamarin.Forms.Color.Gray, Xamarin.Forms.Color.Black,
            Xamarin.Forms.Color.Red, Xamarin.Forms.Color.Yellow, Xamarin.Forms.Color.GreenYellow, Xamarin.Forms.Color.Green, Xamarin.Forms.Color.Blue,
            Xamarin.Forms.Color.Purple }.Select(x => x.ToSKColor()).ToArray();
        
        public ImageViewerSource Source { get; set; }

        public SKPath ClearIcon { get; private set; }
        public SKPath ScaleIcon { get; private set; }
        public SKPath FontScaleIcon { get; private set; }
        public SKPath ScaleEndIcon { get; private set; }
        public SKPath FontBoldIcon { get; private set; }
        public SKPath FontItalicIcon { get; private set; }
        public SKPath FontUnderlineIcon { get; private set; }

        public SKRect ObjectDeleteButton { get; private set; }
        public SKRect ObjectScaleButton { get; private set; }
        public SKRect ObjectScaleEndButton { get; private set; }
        public SKRect ObjectFontBoldButton { get; private set; }
        public SKRect ObjectFontItalicButton { get; private set; }

        /// <summary>
        /// The buttons in screen space (canvas pixels), laid out when the canvas gets its size.
        /// Edit is shown while AllowEdit is set; the others only in paint mode.
        /// </summary>
        public SKRect EditButton => editButton;
        public SKRect PencilButton => pencilButton;
        public SKRect RectButton => rectButton;
        public SKRect CircleButton => circleButton;
        public SKRect LabelButton => labelButton;
        public SKRect UndoButton => undoButton;
        public SKRect ClearButton => clearButton;

        /// <summary>
        /// The shapes painted over the image.
        /// </summary>
        public PaintLayer PaintLayer => paintLayer;

        /// <summary>
        /// The dialog that asks for a new label's text while it is open, otherwise null.
        /// </summary>
        public LabelDialog ActiveLabelDialog { get; private set; }

        /// <summary>
        /// ERROR whenever there is no source or its bitmap failed to load, so a viewer reports
        /// ERROR until InitializeAsync has loaded an image.
        /// </summary>
        public override ViewerStatus Status
        {
            get
            {
                if (Source == null || !Source.IsValid) {
                    return ViewerStatus.ERROR;
                } else {
                    return ViewerStatus.READY;
                }
            }
        }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public bool PaintModeActive
        {
            get
            {
                return paintModeActive;
            }
            set
            {
                paintModeActive = value;
                // Keeps the base viewer's touch mode in step with this flag on every assignment.
                touchMode = paintModeActive ? TouchMode.Paint : TouchMode.Normal;
            }
        }


        /// <summary>
        /// Lays out every button rectangle for the current canvas size after the base layout has
        /// run.
        /// </summary>
        protected override void CalculateButtonSizesAndPositions() {
            base.CalculateButtonSizesAndPositions();
            float initialLeftdistance = ButtonPadding * BaseViewer.density;
            float width = ButtonSize * BaseViewer.density;
            float topdistance = ButtonPadding * BaseViewer.density;

            float leftdistance = initialLeftdistance;
            var colorButtons = new List<(SKRect rect, SKColor color)>();
            // Stacks the swatches in a column below the toolbar row; the seed is one row's height,
            // and tmp carries the next swatch's top minus padding. With ButtonPadding 10,
            // ButtonSize 40 and density 2 the seed is 100, so the first swatch is requested at y
            // 120 to 200 and returns 200, and the second at 220 to 300. A swatch whose bottom
            // reaches CanvasHeight restarts at the seed, in a new column shifted right by one
            // width plus padding.
            Colors.Aggregate((ButtonPadding + ButtonSize) * density, (tmp, c) => {
                var colorButton = ScaleSKRect(leftdistance, tmp + topdistance, leftdistance + width, tmp + topdistance + width);
                if (colorButton.Bottom >= CanvasHeight)
                {
                    tmp = (ButtonPadding + ButtonSize) * density;
                    leftdistance += width + initialLeftdistance;
                    colorButton = ScaleSKRect(leftdistance, tmp + topdistance, leftdistance + width, tmp + topdistance + width);
                }
                colorButtons.Add((colorButton, c));
                return tmp + topdistance + width;
            });
            ColorButtons = colorButtons;

            // Clear and undo take the third and second rows and are passed through
            // CalculateRightButton.
            clearButton = CalculateRightButton(DensityHelper(ScaleSKRect(ButtonPadding, 3f * ButtonPadding + 2f * ButtonSize, ButtonPadding + ButtonSize, 3f * ButtonPadding + 3f * ButtonSize)));
            undoButton = CalculateRightButton(DensityHelper(ScaleSKRect(ButtonPadding, 2f * ButtonPadding + ButtonSize, ButtonPadding + ButtonSize, 2f * ButtonPadding + 2f * ButtonSize)));
            // The tool buttons fill the first row: column n, counted from 1, starts at n paddings
            // plus n-1 button sizes, so the label button starts at 5 paddings plus 4 sizes.
            editButton = DensityHelper(ScaleSKRect(ButtonPadding, ButtonPadding, ButtonPadding + ButtonSize, ButtonPadding + ButtonSize));
            pencilButton = DensityHelper(ScaleSKRect(2f * ButtonPadding + ButtonSize, ButtonPadding, 2f * ButtonPadding + 2f * ButtonSize, ButtonPadding + ButtonSize));
            rectButton = DensityHelper(ScaleSKRect(3f * ButtonPadding + 2f * ButtonSize, ButtonPadding, 3f * ButtonPadding + 3f * ButtonSize, ButtonPadding + ButtonSize));
            circleButton = DensityHelper(ScaleSKRect(4f * ButtonPadding + 3f * ButtonSize, ButtonPadding, 4f * ButtonPadding + 4f * ButtonSize, ButtonPadding + ButtonSize));
            labelButton = DensityHelper(ScaleSKRect(5f * ButtonPadding + 4f * ButtonSize, ButtonPadding, 5f * ButtonPadding + 5f * ButtonSize, ButtonPadding + ButtonSize));

            // Per-object buttons are laid out from the origin at three quarters of the toolbar
            // size and spacing, and slot k starts at k times (size plus spacing). Delete and
            // scale-end share slot 0 and so the same rectangle.
            float objectButtonMinSpacing = ButtonPadding * 3f / 4f;
            float objectButtonSize = ButtonSize * 3f / 4f;
            ObjectDeleteButton = ObjectScaleEndButton = DensityHelper(ScaleSKRect(0, 0, objectButtonSize, objectButtonSize));
            ObjectScaleButton = DensityHelper(ScaleSKRect(objectButtonSize + objectButtonMinSpacing, 0, 2 * objectButtonSize + objectButtonMinSpacing, objectButtonSize));
            ObjectFontBoldButton = DensityHelper(ScaleSKRect((objectButtonSize + objectButtonMinSpacing) * 2, 0, (objectButtonSize + objectButtonMinSpacing) * 2 + objectButtonSize, objectButtonSize));
            ObjectFontItalicButton = DensityHelper(ScaleSKRect((objectButtonSize + objectButtonMinSpacing) * 3, 0, (objectButtonSize + objectButtonMinSpacing) * 3 + objectButtonSize, objectButtonSize));
        }

        public List<(SKRect rect, SKColor color)> ColorButtons { get; private set; } = new List<(SKRect rect, SKColor color)>();
        /// <summary>
        /// Each tool keeps its own last chosen colour, starting white; editColor is never
        /// reassigned.
        /// </summary>
        private SKColor pencilColor = Xamarin.Forms.Color.White.ToSKColor();
        private SKColor labelColor = Xamarin.Forms.Color.White.ToSKColor();
        private SKColor rectColor = Xamarin.Forms.Color.White.ToSKColor();
        private SKColor circleColor = Xamarin.Forms.Color.White.ToSKColor();
        private SKColor editColor = Xamarin.Forms.Color.White.ToSKColor();

        /// <summary>
        /// Loads every icon from its symbol's SVG, then starts in normal touch mode with an empty
        /// paint layer bound to this viewer.
        /// </summary>
        public ImageViewer() : base() {
            ErrorMessage = Translator.Dic.NoFileAvailable;
            editIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-edit"));
            pencilIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-pencil"));
            rectIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-square"));
            circleIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-circle-o"));
            undoIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-undo"));
            ClearIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-trash-alt"));
            labelIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-font"));
            ScaleIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-expand-alt"));
            ScaleEndIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-check"));
            FontScaleIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-text-height"));
            FontBoldIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-bold"));
            FontItalicIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-italic"));
            touchMode = TouchMode.Normal;
            paintLayer = new PaintLayer(this);

        }

        /// <summary>
        /// Loads a new image; what was painted over the previous one is dropped.
        /// </summary>
        public async Task InitializeAsync(ImageViewerSource source) {
            // The source is stored before the load so Status and drawing see it at once. The paint
            // layer and viewport are reset only after the load finishes, and also when the source
            // is null.
            Source = source;
            if (Source != null)
            {
                await Source.InitializeAsync();
            }
            paintLayer.Reset();
            ResetViewport();
        }

        protected override void OnPaintContent(SKCanvas canvas) {

            if(Source != null && Source.Bitmap != null)
            {
                canvas.DrawBitmap(Source.Bitmap, 0f, 0f);
                try
                {
                    // Clips everything drawn after the image, the painted shapes included, to the
                    // image bounds; an exception from the clip is swallowed and drawing goes on
                    // without it.
                    canvas.ClipRect(new SKRect(0f, 0f, Source.Bitmap.Width, Source.Bitmap.Height), SKClipOperation.Intersect, true);
                }
                catch (Exception) { }
                
            }
            // Shapes are shown only while editing is allowed, even if the layer still holds some.
            if (AllowEdit)
            {
                paintLayer.OnDraw(canvas, false);
            }
        }

        /// <summary>
        /// Adds red, green and blue in the 0-to-1 range and calls the sum dark below 1.5. Black (0)
        /// and red (1) are dark; white (3) and gray (about 1.51) are not.
        /// </summary>
        public static bool IsDarkColor(SKColor color)
        {
            var cc = color.ToFormsColor();
            return 1.5 > cc.R + cc.G + cc.B;
        }

        protected override void OnPaintUI(SKCanvas canvas) {
            base.OnPaintUI(canvas);

            if (AllowEdit)
            {
                // Each tool button is drawn in its own colour, with its draw mode as the flag and
                // whether that colour is light as the last argument. Undo and clear get no colour.
                DrawButton(canvas, editButton, editIcon, editColor, paintModeActive, !IsDarkColor(editColor));
                if (paintModeActive)
                {
                    DrawButton(canvas, pencilButton, pencilIcon, pencilColor, paintLayer.IsInPencilDrawMode, !IsDarkColor(pencilColor));
                    DrawButton(canvas, rectButton, rectIcon, rectColor, paintLayer.IsInRectangleDrawMode, !IsDarkColor(rectColor));
                    DrawButton(canvas, circleButton, circleIcon, circleColor, paintLayer.IsInCircleDrawMode, !IsDarkColor(circleColor));
                    DrawButton(canvas, labelButton, labelIcon, labelColor, paintLayer.IsInLabelDrawMode, !IsDarkColor(labelColor));
                    DrawButton(canvas, undoButton, undoIcon, null, false, false);
                    DrawButton(canvas, clearButton, ClearIcon, null, false, false);

                    // Swatches appear only in modes other than none, selection activation and
                    // scale/move.
                    if (!(paintLayer.Mode is PaintLayer.NoneMode) && !(paintLayer.Mode is PaintLayer.SelectActivationMode) && !(paintLayer.Mode is PaintLayer.SelectScaleMoveMode))
                    {
                        ColorButtons.ForEach((colorButton) => DrawColorButton(canvas, colorButton.rect, colorButton.color, false));
                    }
                }
            }
        }

        protected override bool OnTraceUI(SKPoint screenSpacePoint) {
            // FirstOrDefault yields the default tuple when no swatch contains the point, so
            // inequality with default means a hit.
            var colorButton = ColorButtons.FirstOrDefault(button => button.rect.Contains(screenSpacePoint));
            bool isInColorButton = !colorButton.Equals(default((SKRect rect, SKColor color)));
            // Reports a hit only in paint mode with editing allowed; the edit button is not
            // counted here.
            if (AllowEdit && paintModeActive && 
                (pencilButton.Contains(screenSpacePoint) || isInColorButton || rectButton.Contains(screenSpacePoint) || circleButton.Contains(screenSpacePoint) || labelButton.Contains(screenSpacePoint) || undoButton.Contains(screenSpacePoint) || clearButton.Contains(screenSpacePoint)))
            {
                return true;
            }
            return false;
        }

        private void UpdateOptionsForEditIcon() {
            // Sets colour and fill but keeps the stroke width left by the last tool.
            paintLayer.Options.StrokeColor = editColor;
            paintLayer.Options.Fill = true;
        }

        private void UpdateOptionsForPencil()
        {
            // Pencil strokes are unfilled and two density-scaled pixels wide; rectangles and
            // circles use the same width but are filled.
            paintLayer.Options.StrokeWidth = 2f * BaseViewer.density;
            paintLayer.Options.StrokeColor = pencilColor;
            paintLayer.Options.Fill = false;
        }

        private void UpdateOptionsForCircle()
        {
            paintLayer.Options.StrokeWidth = 2f * BaseViewer.density;
            paintLayer.Options.StrokeColor = circleColor;
            paintLayer.Options.Fill = true;
        }

        private void UpdateOptionsForRect()
        {
            paintLayer.Options.StrokeWidth = 2f * BaseViewer.density;
            paintLayer.Options.StrokeColor = rectColor;
            paintLayer.Options.Fill = true;
        }

        private void UpdateOptionsForLabel()
        {
            paintLayer.Options.StrokeColor = labelColor;
            paintLayer.Options.Fill = true;
        }

        protected override bool OnTouchUI(SKPoint screenSpacePoint, bool longTap) {
            // The edit button exists only while editing is allowed; on a read-only image a tap
            // there is an ordinary touch.
            if (AllowEdit && editButton.Contains(screenSpacePoint))
            {
                // Toggling through the property keeps touchMode in step. The tap is then also
                // passed to UpdatePaintLayer, whose result is ignored because an edit-button tap
                // is always consumed.
                PaintModeActive = !PaintModeActive;
                this.UpdateOptionsForEditIcon();
                UpdatePaintLayer(screenSpacePoint);
                return true;
            } else {
                // Other taps reach the paint layer only when editing is allowed; false leaves the
                // touch to the caller.
                return AllowEdit && UpdatePaintLayer(screenSpacePoint);
            }
        }

        /// <summary>
        /// Applies a paint-mode tap and returns whether it was consumed as a UI action. It returns
        /// false when paint mode is off, or when the tap fell outside every button and hit no
        /// object.
        /// </summary>
        private bool UpdatePaintLayer(SKPoint screenSpacePoint) {
            if (!paintModeActive)
            {
                return false;
            }

            var colorButton = ColorButtons.FirstOrDefault(button => button.rect.Contains(screenSpacePoint));
            // A swatch recolours the selected shape in selection mode. Otherwise it becomes the
            // active tool's colour and refreshes that tool's options. The tap is consumed even
            // when no tool is active.
            if (!colorButton.Equals(default((SKRect rect, SKColor color))))
            {
                if (paintLayer.IsInSelectionMode && paintLayer.CurrentSelectedShape != null)
                {
                    paintLayer.CurrentSelectedShape.Color = colorButton.color;
                } else if (paintLayer.IsInPencilDrawMode)
                {
                    pencilColor = colorButton.color;
                    UpdateOptionsForPencil();
                }
                else if (paintLayer.IsInRectangleDrawMode)
                {
                    rectColor = colorButton.color;
                    UpdateOptionsForRect();
                }
                else if (paintLayer.IsInCircleDrawMode)
                {
                    circleColor = colorButton.color;
                    UpdateOptionsForCircle();
                } else if (paintLayer.IsInLabelDrawMode)
                {
                    labelColor = colorButton.color;
                    UpdateOptionsForLabel();
                }
                return true;
            }
            if (pencilButton.Contains(screenSpacePoint))
            {
                // Tapping the active tool's button again returns to selection mode; otherwise the
                // tool is activated with its options. The rectangle and circle buttons follow the
                // same pattern.
                if (paintLayer.IsInPencilDrawMode)
                {
                    paintLayer.Mode = new PaintLayer.SelectActivationMode();
                }
                else
                {
                    paintLayer.Mode = new PaintLayer.DrawPencilActivationMode();
                    this.UpdateOptionsForPencil();
                }
            } else if (rectButton.Contains(screenSpacePoint))
            {
                if (paintLayer.IsInRectangleDrawMode)
                {
                    paintLayer.Mode = new PaintLayer.SelectActivationMode();
                }
                else
                {
                    paintLayer.Mode = new PaintLayer.DrawRectangleActivationMode();
                    this.UpdateOptionsForRect();
                }
            } else if (circleButton.Contains(screenSpacePoint))
            {
                if (paintLayer.IsInCircleDrawMode)
                {
                    paintLayer.Mode = new PaintLayer.SelectActivationMode();
                }
                else
                {
                    paintLayer.Mode = new PaintLayer.DrawCircleActivationMode();
                    this.UpdateOptionsForCircle();
                }
            } else if (labelButton.Contains(screenSpacePoint))
            {
                // Sets label options and starts the dialog without awaiting it; the label is added
                // later, only if the dialog is confirmed.
                this.UpdateOptionsForLabel();
                ShowLabelDialog();
            } else if (undoButton.Contains(screenSpacePoint))
            {
                paintLayer.Undo();
            } else if (clearButton.Contains(screenSpacePoint))
            {
                paintLayer.Clear();
            } else
            {
                // Taps outside every button are converted to map space, and a tap on an object
                // ends here.
                if (paintLayer.HandleObjectTouch(ToMapSpace(screenSpacePoint)))
                {
                    return true;
                }
                // With no tool or selection mode active, selection mode is entered and the tap is
                // replayed as a press through OnUserPaint.
                if (!(paintLayer.IsInPencilDrawMode || paintLayer.IsInRectangleDrawMode || paintLayer.IsInSelectionMode || paintLayer.IsInCircleDrawMode || paintLayer.IsInLabelDrawMode))
                {
                    paintLayer.Mode = new PaintLayer.SelectActivationMode();
                    this.OnUserPaint(SKTouchAction.Pressed, ToMapSpace(screenSpacePoint));
                }
                // False even after handling, so the tap is not reported as a UI hit.
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Runs fire-and-forget. DarkOverlay and the layer's label drawing are switched on before
        /// the dialog and switched off in finally whatever happens. A failure is logged instead of
        /// leaving the async void method.
        /// </summary>
        private async void ShowLabelDialog() {
            DarkOverlay = true;
            paintLayer.BeginLabelDrawing();
            var label = new Paint.Label("");
            try
            {
                ActiveLabelDialog = new LabelDialog(label);
                bool confirmed = await Navigation.ShowPopupDialog<bool>(ActiveLabelDialog);
                // The label is kept only when the user confirms and a bitmap exists; it is added
                // with the bitmap's width and height and the label colour current at that moment.
                if (confirmed && Source?.Bitmap != null) {
                    label.Color = labelColor;
                    paintLayer.AddLabel(label, Source.Bitmap.Width, Source.Bitmap.Height);
                }
            }
            catch (Exception e)
            {
                SelriVex.Tools.Logger.Log.Error(SelriVex.Tools.Logger.LOG_CHANNEL.UI, "Label dialog failed.", e);
            }
            finally
            {
                ActiveLabelDialog = null;
                DarkOverlay = false;
                paintLayer.EndLabelDrawing();
            }
        }

        /// <summary>
        /// Paint input is dropped unless editing is allowed, whatever the touch mode.
        /// </summary>
        protected override void OnUserPaint(SKTouchAction action, SKPoint mapSpacePoint) {
            if (AllowEdit){
                paintLayer.OnUserPaint(action, mapSpacePoint);
            }
        }

        /// <summary>
        /// Returns a new bitmap, owned by the caller, with the source's size and pixel format. It
        /// is cleared, then the image is drawn, then the shapes through OnDraw with true, where the
        /// on-screen pass uses false. Returns null when the source has no bitmap.
        /// </summary>
        public SKBitmap RenderImage() {
            if (Source.Bitmap == null) return null;
            var bitmap = new SKBitmap(Source.Bitmap.Info);
            
            using (var c = new SKCanvas(bitmap))
            {
                c.Clear();
                c.DrawBitmap(Source.Bitmap, 0, 0);
                paintLayer.OnDraw(c, true);
            }
            return bitmap;
        }

        /// <summary>
        /// True whenever the paint layer is not Empty, so an image with no painting is never
        /// written back.
        /// </summary>
        public bool HasChanges {
            get {
                return !paintLayer.Empty;
            }
        }

        public void Save() {
            if (HasChanges)
            {
                // The flattened bitmap is disposed once the source has encoded and written it.
                using (var image = RenderImage())
                {
                    Source.SaveBack(image);
                }
            }
        }

        protected override ViewInfo GetBestFitSize() {
            if (Source == null || Source.Bitmap == null)
            {
                return default;
            }
            var info = this.CalculateBestFitSize(new SKRect(0, 0, Source.Bitmap.Width, Source.Bitmap.Height));
            // Allows zooming out to 70% of the fit scale and in to 3x, so a fit scale of 0.5 gives
            // a minimum of 0.35.
            MinScale = info.Scale * 0.7f;
            MaxScale = 3f;
            return info;
        }
    }
}
