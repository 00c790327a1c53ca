/*
 * Arranges child views in a horizontally centered grid of square tiles, filled row by row.
 * OnSizeRequest and LayoutChildren both call CalculateLayout with the width they receive, so the
 * measured height and the placed tiles use the same column count and tile size.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.Dashboard
{
    public class DashboardLayout : Layout<View>
    {
        // default layout values
        public int TileSize { get; set; } = 400;
        public int TilePadding { get; set; } = 10;
        public int MinimumTilesPerRow { get; set; } = 2;

        private double calculatedHeight;

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var info = CalculateLayout(width);

            int col = 0;
            int row = 0;

            // Centers the grid: at width 1300 with three 400-wide tiles and padding 10, the grid
            // is 1220 wide, so startX is 40.
            var startX = ((width - info.Width) / 2);

            foreach (View child in Children)
            {
                var childX = col * (info.TileSize + TilePadding) + startX;
                var childY = row * (info.TileSize + TilePadding);

                col++;

                // Wraps to the next row after info.Columns tiles, so children fill each row left
                // to right in Children order.
                if (col >= info.Columns)
                {
                    col = 0;
                    row++;
                }

                LayoutChildIntoBoundingRegion(child, new Rectangle(childX, childY, info.TileSize, info.TileSize));
            }
        }

        protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
        {
            var info = CalculateLayout(widthConstraint);

            // Reports the full width constraint together with the computed grid height.
            return new SizeRequest(new Size(widthConstraint, info.Height), new Size(10, 10));
        }

        private LayoutInfo CalculateLayout(double width)
        {
            // Counts how many tiles with padding fit in the width. Adding one padding to the width
            // accounts for there being no gap after the last tile, e.g. width 1300 gives
            // floor(1310 / 410) = 3.
            var columns = (int)Math.Floor((width + TilePadding) / (TileSize + TilePadding));
            int tileSize = TileSize;

            // Make sure a minimum amount of tiles per row exists
            if (columns <= MinimumTilesPerRow)
            {
                columns = MinimumTilesPerRow;
                // At or below the minimum, the tiles are resized to share the width instead. For
                // example, width 850 gives 2 columns of floor((850 - 10) / 2) = 420, which is
                // larger than TileSize.
                tileSize = (int)Math.Floor((width - ((MinimumTilesPerRow - 1) * TilePadding)) / (MinimumTilesPerRow));
            }

            var rows = (int)Math.Ceiling(Children.Count / (double)columns);

            // With no children there is no row and no gap.
            var height = rows == 0 ? 0 : (rows * tileSize) + ((rows - 1) * TilePadding);
            var uniformWidth = (columns * tileSize) + ((columns - 1) * TilePadding);

            return new LayoutInfo
            {
                Columns = columns,
                Rows = rows,
                Height = height,
                Width = uniformWidth,
                TileSize = tileSize
            };
        }

        private class LayoutInfo
        {
            public int Rows { get; set; }
            public int Columns { get; set; }
            public double Height { get; set; }
            public double Width { get; set; }
            public int TileSize { get; set; }
        }
    }
}
