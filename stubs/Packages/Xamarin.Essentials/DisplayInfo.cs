// Stand-in for the package Xamarin.Essentials (DisplayInfo): NuGet's Xamarin.Essentials has no
// implementation for this platform, so this plain one replaces it. Only the members that
// Elnevik uses.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Size of a screen in pixels.
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }
}
