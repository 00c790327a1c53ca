namespace Elnevik.UI.SKViewer
{
    /// <summary>
    /// Viewer of a tile map with pins (<see cref="MapPin"/>, <see cref="MapCreateOption"/>). Only
    /// declared: IMaskViewer's CreatePinEvent names it, but the app has neither its
    /// implementation nor a caller.
    /// </summary>
    public abstract class TileMapView : BaseViewer
    {
    }
}
