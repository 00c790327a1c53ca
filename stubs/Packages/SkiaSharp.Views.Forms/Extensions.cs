// Stand-in for the package SkiaSharp.Views.Forms (its Extensions class), which no registry here
// serves. Only the conversions that Elnevik calls.
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// Colour conversions between Xamarin.Forms and SkiaSharp, computed as the real package does:
    /// each channel is scaled by 255 and truncated, e.g. Forms 0.5 becomes 127.
    /// </summary>
    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }

        public static Color ToFormsColor(this SKColor color)
        {
            return new Color(color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0, color.Alpha / 255.0);
        }
    }
}
