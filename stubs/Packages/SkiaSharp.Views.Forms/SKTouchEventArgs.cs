// Stand-in for the package SkiaSharp.Views.Forms (SKTouchEventArgs), which no registry here serves.
// Only the members that Elnevik uses.
using System;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// One touch on an <see cref="SKCanvasView"/>. The receiver sets <see cref="Handled"/> to claim
    /// it.
    /// </summary>
    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        /// <summary>
        /// Identifies one finger across its Pressed, Moved and Released events.
        /// </summary>
        public long Id { get; }

        public SKTouchAction ActionType { get; }

        /// <summary>
        /// Position in canvas pixels.
        /// </summary>
        public SKPoint Location { get; }

        /// <summary>
        /// Whether the finger touches the screen.
        /// </summary>
        public bool InContact { get; }

        public bool Handled { get; set; }
    }
}
