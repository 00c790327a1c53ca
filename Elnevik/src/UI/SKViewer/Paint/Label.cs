using System;
using SkiaSharp;

namespace Elnevik.UI.SKViewer.Paint
{
    /// <summary>
    /// A text painted on the image (LabelDialog asks for it), centred on <see cref="Position"/>.
    /// </summary>
    public class Label : Shape
    {
        private static readonly SKTypeface[] Typefaces = new[]
        {
            SKTypeface.FromFamilyName(null, SKFontStyle.Normal),
            SKTypeface.FromFamilyName(null, SKFontStyle.Bold),
            SKTypeface.FromFamilyName(null, SKFontStyle.Italic),
            SKTypeface.FromFamilyName(null, SKFontStyle.BoldItalic)
        };

        public Label(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>
        /// Centre of the text, in map space.
        /// </summary>
        public SKPoint Position { get; set; }

        /// <summary>
        /// Text size in map units.
        /// </summary>
        public float FontSize { get; set; } = 24f;

        public bool Bold { get; set; }
        public bool Italic { get; set; }

        public override SKRect Bounds
        {
            get
            {
                using (var paint = CreateTextPaint())
                {
                    return TextBox(paint);
                }
            }
        }

        public override void Draw(SKCanvas canvas)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }
            using (var paint = CreateTextPaint())
            {
                var box = TextBox(paint);
                if (Fill)
                {
                    // Light text on a dark background and dark text on a light one.
                    bool darkText = Color.Red + Color.Green + Color.Blue < 3 * 255 / 2;
                    using (var background = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
                    {
                        background.Color = darkText ? new SKColor(0xFF, 0xFF, 0xFF, 0xB0) : new SKColor(0, 0, 0, 0x80);
                        float radius = FontSize / 4f;
                        canvas.DrawRoundRect(box, radius, radius, background);
                    }
                }
                var metrics = paint.FontMetrics;
                float baseline = Position.Y - (metrics.Ascent + metrics.Descent) / 2f;
                canvas.DrawText(Text, Position.X, baseline, paint);
            }
        }

        public override void Offset(float dx, float dy)
        {
            Position = new SKPoint(Position.X + dx, Position.Y + dy);
        }

        /// <summary>
        /// Scales the text size; the position moves with the scaling around center.
        /// </summary>
        public override void Scale(float factor, SKPoint center)
        {
            FontSize = Math.Max(1f, FontSize * factor);
            Position = ScalePoint(Position, factor, center);
        }

        private SKPaint CreateTextPaint()
        {
            return new SKPaint
            {
                IsAntialias = true,
                Color = Color,
                TextSize = FontSize,
                TextAlign = SKTextAlign.Center,
                Typeface = Typefaces[(Bold ? 1 : 0) + (Italic ? 2 : 0)]
            };
        }

        /// <summary>
        /// The text's box with a margin of a quarter of the text size; without a usable font the
        /// width is estimated from the number of characters.
        /// </summary>
        private SKRect TextBox(SKPaint paint)
        {
            string text = Text ?? "";
            float width = paint.MeasureText(text);
            if (width <= 0 && text.Length > 0)
            {
                width = text.Length * FontSize * 0.6f;
            }
            var metrics = paint.FontMetrics;
            float height = metrics.Descent - metrics.Ascent;
            if (height <= 0)
            {
                height = FontSize;
            }
            float margin = FontSize / 4f;
            return new SKRect(Position.X - width / 2f - margin, Position.Y - height / 2f - margin,
                Position.X + width / 2f + margin, Position.Y + height / 2f + margin);
        }
    }
}
