/*
 * Builds the scrollable form of an index mask: a hint area above a stack of sections. AddSeparator
 * puts a separator into the section stack at once. AddField, AddLabel and AddButton only create
 * and record their views with a grid position; this class never adds those views to the layout.
 * ShowHint keeps one hint view per message text and shows the hint area only while at least one
 * hint exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnevik.UIControl.Interfaces;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// The scrollable form of an index mask: hints on top, then the sections in the order they
    /// were added. Fields, labels and buttons are created here and placed by the section they are
    /// inserted into.
    /// </summary>
    public class IndexMaskForm : ContentView, IMaskForm
    {
        private readonly StackLayout hintStack;
        private readonly StackLayout sectionStack;
        /// <summary>
        /// Keyed by message text, so each text is shown only once. hintStack holds the same views
        /// for display.
        /// </summary>
        private readonly Dictionary<string, View> hints = new Dictionary<string, View>();
        private readonly List<IndexMaskSeparator> separators = new List<IndexMaskSeparator>();
        private readonly List<IndexMaskField> fields = new List<IndexMaskField>();
        private readonly List<IndexMaskLabel> labels = new List<IndexMaskLabel>();
        private readonly List<IndexMaskButton> buttons = new List<IndexMaskButton>();

        /// <param name="columns">Column count of the mask's grid.</param>
        public IndexMaskForm(int columns)
        {
            // A column count of 0 or below becomes 1, and every separator receives this value.
            Columns = Math.Max(1, columns);
            // Stays hidden until ShowHint adds the first hint.
            hintStack = new StackLayout { Spacing = 2, IsVisible = false, Padding = new Thickness(4) };
            sectionStack = new StackLayout { Spacing = 4 };
            Scroller = new ScrollView
            {
                Content = new StackLayout { Spacing = 0, Children = { hintStack, sectionStack } }
            };
            Content = Scroller;
        }

        public int Columns { get; }

        public ScrollView Scroller { get; }

        /// <summary>
        /// These lists expose the created views in creation order, and callers cannot add to them
        /// through these properties.
        /// </summary>
        public IReadOnlyList<IndexMaskSeparator> Separators => separators;

        public IReadOnlyList<IndexMaskField> Fields => fields;

        public IReadOnlyList<IndexMaskLabel> Labels => labels;

        public IReadOnlyList<IndexMaskButton> Buttons => buttons;

        /// <summary>
        /// Texts of the hints shown, oldest first.
        /// </summary>
        public IEnumerable<string> Hints => hints.Keys.ToList();

        public IMaskSeparator AddSeparator()
        {
            var separator = new IndexMaskSeparator(Columns);
            separators.Add(separator);
            sectionStack.Children.Add(separator);
            return separator;
        }

        public IMaskField AddField(int row, int col)
        {
            // The field is not added to the layout here; it is only recorded in fields with its
            // row and column.
            var field = new IndexMaskField { MaskRow = row, MaskColumn = col };
            fields.Add(field);
            return field;
        }

        public IMaskLabel AddLabel(int row, int col)
        {
            var label = new IndexMaskLabel { MaskRow = row, MaskColumn = col };
            labels.Add(label);
            return label;
        }

        public IMaskButton AddButton(int row, int col)
        {
            var button = new IndexMaskButton { MaskRow = row, MaskColumn = col };
            buttons.Add(button);
            return button;
        }

        /// <summary>
        /// One hint per message text: visible adds it (once), not visible removes it.
        /// </summary>
        public void ShowHint(string message, string icon, string iconColor, bool visible)
        {
            // A null message is treated as an empty text, so it can still serve as a dictionary
            // key.
            message = message ?? "";
            if (visible)
            {
                // A second visible call with the same text changes nothing, even if the icon or
                // colour differ.
                if (!hints.ContainsKey(message))
                {
                    // Gray is the fallback colour passed to ToColor.
                    Color color = iconColor.ToColor(System.Drawing.Color.Gray);
                    var hint = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new SvgImageView { Source = string.IsNullOrEmpty(icon) ? "fa-info-circle" : icon, Color = color, WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center },
                            new Label { Text = message, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand },
                        }
                    };
                    hints.Add(message, hint);
                    hintStack.Children.Add(hint);
                }
            }
            else if (hints.TryGetValue(message, out var hint))
            {
                // The view is removed from both the dictionary and the stack, so the two stay in
                // step.
                hints.Remove(message);
                hintStack.Children.Remove(hint);
            }
            // Recomputed on every call. For example, hiding one of two hints keeps the area
            // visible, and hiding the second one as well hides it.
            hintStack.IsVisible = hints.Count > 0;
        }
    }
}
