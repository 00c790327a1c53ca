// Stand-in for the package Xamarin.Essentials (DeviceDisplay): NuGet's Xamarin.Essentials has no
// implementation for this platform (every device call throws), so this plain one replaces it.
// Only the members that Elnevik uses.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The screen of the device. This machine has none, so the stand-in reports a portrait phone
    /// screen of 1080 x 1920 pixels.
    /// </summary>
    public static class DeviceDisplay
    {
        /// <summary>
        /// The setter is a test hook (the real property is read-only), e.g. to try a landscape
        /// screen.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 1920);
    }
}
