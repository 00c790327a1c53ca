using SkiaSharp;

namespace Elnevik.UI.SKViewer
{
    /// <summary>
    /// Viewport of a <see cref="BaseViewer"/>: a point p of map space is drawn at
    /// p * Scale + Offset in screen space (canvas pixels). The default value (Scale 0) means "no
    /// viewport", e.g. while there is nothing to show.
    /// </summary>
    public struct ViewInfo
    {
        public ViewInfo(float scale, SKPoint offset)
        {
            Scale = scale;
            Offset = offset;
        }

        /// <summary>
        /// Screen pixels per map unit.
        /// </summary>
        public float Scale { get; }

        /// <summary>
        /// Screen position of the map origin.
        /// </summary>
        public SKPoint Offset { get; }
    }
}
