// Stand-in for the package SkiaSharp.Views.Forms (SKTouchAction), which no registry here serves.
// Same names and values as the real enum.
namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// Kind of an <see cref="SKTouchEventArgs"/>.
    /// </summary>
    public enum SKTouchAction
    {
        Entered = 0,
        Pressed = 1,
        Moved = 2,
        Released = 3,
        Cancelled = 4,
        Exited = 5,
        WheelChanged = 6,
    }
}
