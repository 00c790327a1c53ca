using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// The rows of one mask section: one grid per mask row, in row order, each with the mask's
    /// column count. A view goes to its row at its column and spans Grid.ColumnSpan columns
    /// (clamped to the grid).
    /// </summary>
    internal class MaskRowsLayout : StackLayout
    {
        private readonly int columns;
        private readonly SortedDictionary<int, Grid> rows = new SortedDictionary<int, Grid>();

        public MaskRowsLayout(int columns)
        {
            this.columns = Math.Max(1, columns);
            Spacing = 2;
        }

        public void Insert(View view, int maskRow, int maskColumn)
        {
            // A view moves here from wherever it was placed before.
            (view.Parent as Layout<View>)?.Children.Remove(view);

            var grid = GetRow(maskRow);
            int column = Math.Max(0, Math.Min(maskColumn, columns - 1));
            int span = Math.Max(1, Math.Min(Grid.GetColumnSpan(view), columns - column));
            grid.Children.Add(view, column, column + span, 0, 1);
        }

        public bool Contains(View view)
        {
            return view?.Parent is Grid grid && rows.ContainsValue(grid);
        }

        /// <summary>
        /// A row without views is reported visible and its visibility is remembered for later.
        /// </summary>
        public void SetRowVisible(int maskRow, bool visible)
        {
            GetRow(maskRow).IsVisible = visible;
        }

        public bool IsRowVisible(int maskRow)
        {
            return !rows.TryGetValue(maskRow, out var grid) || grid.IsVisible;
        }

        private Grid GetRow(int maskRow)
        {
            if (rows.TryGetValue(maskRow, out var grid))
            {
                return grid;
            }
            grid = new Grid { ColumnSpacing = 4, RowSpacing = 0 };
            for (int i = 0; i < columns; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            rows.Add(maskRow, grid);
            // Placed after every row with a smaller number.
            int position = rows.Keys.TakeWhile(k => k < maskRow).Count();
            Children.Insert(position, grid);
            return grid;
        }
    }
}
