using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Elnevik.Tools;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.QueryMask
{
    /// <summary>
    /// One row of the query list: the mask icons at the left, the column values in a grid of
    /// QueryMask.columns cells per line (column i goes to line i / columns, cell i % columns) and the
    /// action button at the right. A tap on the row selects it through the bundle's
    /// SelectItemDelegate; the action button raises ActionButtonClicked with the row position.
    /// </summary>
    public class QueryMaskEntryView : ContentView
    {
        public static readonly BindableProperty BundleProperty =
            BindableProperty.Create(nameof(Bundle), typeof(QueryView.EntryModel.EntryBundle), typeof(QueryMaskEntryView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((QueryMaskEntryView)bindable).Build());

        public QueryView.EntryModel.EntryBundle Bundle
        {
            get => (QueryView.EntryModel.EntryBundle)GetValue(BundleProperty);
            set => SetValue(BundleProperty, value);
        }

        /// <summary>
        /// Carries the row position (Bundle.Position).
        /// </summary>
        public event EventHandler<long> ActionButtonClicked;

        private readonly StackLayout iconStack;
        private readonly Grid valueGrid;
        private readonly SvgButton actionButton;

        public QueryMaskEntryView()
        {
            iconStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2,
            };

            valueGrid = new Grid
            {
                ColumnSpacing = 6,
                RowSpacing = 2,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            actionButton = new SvgButton
            {
                Source = "fa-ellipsis-v",
                Color = Color.Gray,
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
            };
            actionButton.Clicked += (sender, args) => InvokeActionButtonClicked();

            var layout = new Grid
            {
                Padding = new Thickness(10, 6, 4, 6),
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };
            layout.Children.Add(iconStack, 0, 0);
            layout.Children.Add(valueGrid, 1, 0);
            layout.Children.Add(actionButton, 2, 0);

            // The tap covers icons and values; the action button handles its own clicks.
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, args) => InvokeSelected();
            iconStack.GestureRecognizers.Add(tap);
            valueGrid.GestureRecognizers.Add(tap);

            Content = layout;
        }

        /// <summary>
        /// Selects the row, as a tap on it does.
        /// </summary>
        public void InvokeSelected()
        {
            var bundle = Bundle;
            bundle?.SelectItemDelegate?.Invoke(bundle.Position);
        }

        /// <summary>
        /// Raises ActionButtonClicked, as a click on the action button does; nothing happens while
        /// the row shows no actions.
        /// </summary>
        public void InvokeActionButtonClicked()
        {
            var bundle = Bundle;
            if (bundle != null && bundle.ShowActions)
            {
                ActionButtonClicked?.Invoke(this, bundle.Position);
            }
        }

        /// <summary>
        /// The texts of the value cells in column order, as shown (label and value).
        /// </summary>
        public IEnumerable<string> CellTexts => valueGrid.Children.OfType<Label>().Select(l => l.FormattedText?.ToString() ?? l.Text);

        /// <summary>
        /// Rebuilds the row for the current bundle; a null bundle empties it.
        /// </summary>
        private void Build()
        {
            iconStack.Children.Clear();
            valueGrid.Children.Clear();
            valueGrid.RowDefinitions.Clear();
            valueGrid.ColumnDefinitions.Clear();

            var bundle = Bundle;
            if (bundle?.Data == null)
            {
                actionButton.IsVisible = false;
                return;
            }

            actionButton.IsVisible = bundle.ShowActions;

            BuildIcons(bundle);
            BuildValues(bundle);
        }

        private void BuildIcons(QueryView.EntryModel.EntryBundle bundle)
        {
            if (bundle.MaskIcons == null)
            {
                return;
            }

            foreach (var maskIcon in bundle.MaskIcons.OrderBy(i => i.rowPos).ThenBy(i => i.colPos))
            {
                var icon = IconValue(bundle, maskIcon.iconSource, maskIcon.iconFieldId, maskIcon.icon);
                if (string.IsNullOrEmpty(icon))
                {
                    continue;
                }

                var color = IconValue(bundle, maskIcon.colorSource, maskIcon.colorFieldId, maskIcon.color);
                iconStack.Children.Add(new SvgImageView
                {
                    Source = icon,
                    Color = string.IsNullOrEmpty(color) ? Color.Gray : color.ToFormsColor(),
                    WidthRequest = 30,
                    HeightRequest = 30,
                });
            }
        }

        /// <summary>
        /// For source "FIELD" the entry's value of the field with the given remote id, otherwise the
        /// fixed value.
        /// </summary>
        private static string IconValue(QueryView.EntryModel.EntryBundle bundle, string source, long fieldId, string fixedValue)
        {
            if (source == "FIELD" && fieldId > 0)
            {
                var field = EcmFieldDefinition.QueryByRemoteId(bundle.Data.Context, fieldId);
                return field == null ? fixedValue : Convert.ToString(bundle.Data[field.name], CultureInfo.InvariantCulture);
            }
            return fixedValue;
        }

        private void BuildValues(QueryView.EntryModel.EntryBundle bundle)
        {
            var columns = bundle.Columns ?? new List<IQueryColumn>();
            var perLine = Math.Max(1, bundle.QueryMask?.columns ?? 1);

            for (int c = 0; c < perLine; c++)
            {
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            int cell = 0;
            foreach (var column in columns)
            {
                if (!column.Visible || column.Field == null)
                {
                    continue;
                }
                if (bundle.IsEmbedded && !column.ShowEmbedded)
                {
                    continue;
                }

                var value = bundle.Data.GetDisplayValue(column.Field);
                if (string.IsNullOrEmpty(value) && !column.ShowEmpty)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(column.Unit))
                {
                    value += " " + column.Unit;
                }

                var text = new FormattedString();
                if (column.ShowLabel && !string.IsNullOrEmpty(column.Label))
                {
                    text.Spans.Add(new Span { Text = column.Label + ": ", FontAttributes = FontAttributes.Bold });
                }
                text.Spans.Add(new Span { Text = value ?? string.Empty });

                var line = cell / perLine;
                while (valueGrid.RowDefinitions.Count <= line)
                {
                    valueGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                valueGrid.Children.Add(new Label
                {
                    FormattedText = text,
                    HorizontalTextAlignment = UIValueFields.UIMaskValueField.ToTextAlignment(column.TextAlign),
                    LineBreakMode = LineBreakMode.TailTruncation,
                }, cell % perLine, line);
                cell++;
            }
        }
    }
}
