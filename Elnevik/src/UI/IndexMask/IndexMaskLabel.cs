/*
 * Shows one static text of a mask and maps the mask's string and flag settings onto the inherited
 * label properties. Bold and Italic share one FontAttributes value that UpdateAttributes rebuilds
 * from both stored flags, TextAlign turns a case-insensitive keyword into a horizontal alignment,
 * and FontSize set through IMaskLabel ignores unset sizes. MaskRow and MaskColumn hold the cell
 * the label goes into when a separator inserts it.
 */
using Elnevik.UIControl.Interfaces;
using Xamarin.Forms;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// A static text of a mask (HTML allowed).
    /// </summary>
    public class IndexMaskLabel : PrinozaLabel, IMaskLabel
    {
        private bool bold;
        private bool italic;
        private string textAlign;

        public IndexMaskLabel()
        {
            VerticalOptions = LayoutOptions.Center;
            // Thickness(4, 2) gives 4 to the left and right and 2 to the top and bottom.
            Margin = new Thickness(4, 2);
        }

        public string Label
        {
            get => Text;
            set => Text = value;
        }

        public bool Bold
        {
            get => bold;
            set
            {
                bold = value;
                UpdateAttributes();
            }
        }

        public bool Italic
        {
            get => italic;
            set
            {
                italic = value;
                UpdateAttributes();
            }
        }

        private void UpdateAttributes()
        {
            // Rebuilt from both fields so that setting one flag keeps the other. Bold true and
            // Italic true give Bold | Italic.
            FontAttributes = (bold ? FontAttributes.Bold : FontAttributes.None) | (italic ? FontAttributes.Italic : FontAttributes.None);
        }

        public bool Underline
        {
            get => TextDecorations.HasFlag(TextDecorations.Underline);
            // Replaces all decorations, so setting it also clears any other decoration flag on the
            // label, such as Strikethrough.
            set => TextDecorations = value ? TextDecorations.Underline : TextDecorations.None;
        }

        /// <summary>
        /// LEFT, CENTER or RIGHT; anything else aligns at the start.
        /// </summary>
        public string TextAlign
        {
            get => textAlign;
            set
            {
                // The raw string is kept for the getter and only the alignment is derived from it,
                // so "center" and "Center" both centre the text.
                textAlign = value;
                switch (value?.ToUpperInvariant())
                {
                    case "CENTER":
                        HorizontalTextAlignment = TextAlignment.Center;
                        break;
                    case "RIGHT":
                        HorizontalTextAlignment = TextAlignment.End;
                        break;
                    default:
                        HorizontalTextAlignment = TextAlignment.Start;
                        break;
                }
            }
        }

        /// <summary>
        /// A size of 0 or less (not set in the mask) keeps the default size.
        /// </summary>
        double IMaskLabel.FontSize
        {
            get => FontSize;
            set
            {
                if (value > 0)
                {
                    FontSize = value;
                }
            }
        }

        public int MaskRow { get; set; }

        public int MaskColumn { get; set; }
    }
}
