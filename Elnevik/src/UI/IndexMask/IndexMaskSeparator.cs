/*
 * Builds one collapsible section of a mask: a header grid with the label and a chevron, stacked
 * above a MaskRowsLayout that holds the section's views. BuildSeparator copies the settings of an
 * EcmClientMaskSeparator onto the header and visibility properties, and the Insert methods place
 * fields, labels and buttons at their MaskRow and MaskColumn. Tapping the header calls Toggle,
 * which flips ShowContent and raises Toggled. The chevron's visibility and icon are derived from
 * allowMinimize and the visibility of the rows, so every setter that changes either calls
 * UpdateChevron.
 */
using System;
using Elnevik.UIControl.Interfaces;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// A section of a mask: a header (label on the separator colour, with a chevron when the
    /// section can be minimized; a tap on it opens or closes the section) and the rows of the
    /// fields, labels and buttons inserted into it.
    /// </summary>
    public class IndexMaskSeparator : ContentView, IMaskSeparator
    {
        private readonly Grid header;
        private readonly Label headerLabel;
        private readonly SvgImageView chevron;
        private readonly MaskRowsLayout rows;
        private bool allowMinimize;

        public IndexMaskSeparator(int columns)
        {
            headerLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.White };
            chevron = new SvgImageView { WidthRequest = 20, HeightRequest = 20, Color = Color.White, VerticalOptions = LayoutOptions.Center, IsVisible = false };
            // The header background is the BrandColor application resource when it exists and is a
            // Color, otherwise gray. BuildSeparator can override it with separatorColor.
            header = new Grid
            {
                Padding = new Thickness(10, 6),
                BackgroundColor = Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("BrandColor", out var brand) && brand is Color color ? color : Color.Gray,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };
            header.Children.Add(headerLabel, 0, 0);
            header.Children.Add(chevron, 1, 0);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Toggle();
            header.GestureRecognizers.Add(tap);

            rows = new MaskRowsLayout(columns) { Padding = new Thickness(0, 2) };
            Content = new StackLayout { Spacing = 0, Children = { header, rows } };
            // Sets the initial chevron state. The rows start visible, so the source is the up
            // icon, and the chevron stays hidden until AllowMinimize is set.
            UpdateChevron();
        }

        /// <summary>
        /// Raised when the section was opened (true) or closed (false) through its header.
        /// </summary>
        public event EventHandler<bool> Toggled;

        /// <summary>
        /// What a tap on the header does: opens or closes the section when it may be minimized.
        /// </summary>
        public void Toggle()
        {
            // A disabled section, or one that can't be minimized, ignores taps, and Toggled is not
            // raised.
            if (!AllowMinimize || !IsEnabled)
            {
                return;
            }
            // Flips first so that the handler receives the new state: true after opening, false
            // after closing.
            ShowContent = !ShowContent;
            Toggled?.Invoke(this, ShowContent);
        }

        public string Label
        {
            get => headerLabel.Text;
            set => headerLabel.Text = value;
        }

        public bool ShowHeader
        {
            get => header.IsVisible;
            set => header.IsVisible = value;
        }

        public bool ShowContent
        {
            get => rows.IsVisible;
            set
            {
                // Only the rows are hidden. The header stays, so the section can be reopened.
                rows.IsVisible = value;
                UpdateChevron();
            }
        }

        public bool AllowMinimize
        {
            get => allowMinimize;
            set
            {
                allowMinimize = value;
                UpdateChevron();
            }
        }

        private void UpdateChevron()
        {
            chevron.IsVisible = allowMinimize;
            chevron.Source = rows.IsVisible ? "fa-chevron-up" : "fa-chevron-down";
        }

        public void SetRowVisible(int maskRow, bool visible) => rows.SetRowVisible(maskRow, visible);

        public bool IsRowVisible(int maskRow) => rows.IsRowVisible(maskRow);

        /// <summary>
        /// The cast requires the implementation to be a View and throws InvalidCastException
        /// otherwise. The Contains methods use as instead and pass null for a non-View.
        /// </summary>
        public void InsertField(IMaskField maskField) => rows.Insert((View)maskField, maskField.MaskRow, maskField.MaskColumn);

        public void InsertLabel(IMaskLabel maskLabel) => rows.Insert((View)maskLabel, maskLabel.MaskRow, maskLabel.MaskColumn);

        public void InsertButton(IMaskButton maskButton) => rows.Insert((View)maskButton, maskButton.MaskRow, maskButton.MaskColumn);

        public bool ContainsField(IMaskField maskField) => rows.Contains(maskField as View);

        public bool ContainsLabel(IMaskLabel maskField) => rows.Contains(maskField as View);

        public bool ContainsButton(IMaskButton maskButton) => rows.Contains(maskButton as View);

        /// <summary>
        /// Takes label, colours, alignment and the minimize settings of the separator; a hidden
        /// separator hides the section.
        /// </summary>
        public void BuildSeparator(EcmClientMaskSeparator separator)
        {
            if (separator == null)
            {
                throw new ArgumentNullException(nameof(separator));
            }
            Label = separator.label;
            ShowHeader = separator.showLabel;
            AllowMinimize = separator.allowMinimize;
            // startMinimized counts only when minimizing is allowed. allowMinimize true with
            // startMinimized true opens the section closed. allowMinimize false with
            // startMinimized true still shows the rows, because Toggle could never reopen them.
            ShowContent = !(separator.allowMinimize && separator.startMinimized);
            // hidden hides the whole view, header included, whatever ShowHeader says.
            IsVisible = !separator.hidden;
            switch (separator.textAlign?.ToUpperInvariant())
            {
                case "CENTER":
                    headerLabel.HorizontalTextAlignment = TextAlignment.Center;
                    break;
                case "RIGHT":
                    headerLabel.HorizontalTextAlignment = TextAlignment.End;
                    break;
                default:
                    headerLabel.HorizontalTextAlignment = TextAlignment.Start;
                    break;
            }
            // Empty or whitespace colour strings leave the current colour as it is, so a second
            // call keeps the colours from the first call or the defaults.
            if (!string.IsNullOrWhiteSpace(separator.separatorColor))
            {
                header.BackgroundColor = separator.separatorColor.ToColor(System.Drawing.Color.Gray);
            }
            if (!string.IsNullOrWhiteSpace(separator.color))
            {
                // The text colour also goes to the chevron so that icon and label match.
                Color textColor = separator.color.ToColor(System.Drawing.Color.White);
                headerLabel.TextColor = textColor;
                chevron.Color = textColor;
            }
            if (!string.IsNullOrWhiteSpace(separator.cellColor))
            {
                rows.BackgroundColor = separator.cellColor.ToColor(System.Drawing.Color.Transparent);
            }
        }
    }
}
