// Stand-in for the package SkiaSharp.Views.Forms (SKPaintSurfaceEventArgs), which no registry here
// serves. Only the members that Elnevik uses.
using System;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// Arguments of <see cref="SKCanvasView.PaintSurface"/>: the surface to draw into and its
    /// image info. The surface is only valid during the event.
    /// </summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
