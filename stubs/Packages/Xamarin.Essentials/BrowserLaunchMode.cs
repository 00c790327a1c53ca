// Stand-in for the package Xamarin.Essentials (BrowserLaunchMode): NuGet's Xamarin.Essentials has
// no implementation for this platform, so this plain one replaces it. Same names and values as the
// real enum.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Where <see cref="Browser.OpenAsync(string, BrowserLaunchMode)"/> opens the page.
    /// </summary>
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1,
    }
}
