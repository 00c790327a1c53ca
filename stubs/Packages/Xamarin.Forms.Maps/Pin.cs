// Stand-in for the package Xamarin.Forms.Maps (Pin), which no registry here serves. Elnevik
// only subclasses it (WorldMapPin) and passes lists of it around, so it has no members of its own.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A pin of a world map; an Element as in the real package.
    /// </summary>
    public class Pin : Element
    {
    }
}
