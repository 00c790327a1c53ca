using Elnevik.UI.SKViewer;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// Interface, für den DrawableReceiver.IndexMask.PinReceiver-Viewer
    /// </summary>
    public interface IPinReceiver
    {
        /// <summary>
        /// Methode, um Pins für den Tile-Map-Viewer zu laden
        /// </summary>
        /// <param name="pins"></param>
        void LoadTilePins(List<MapPin> pins);

        /// <summary>
        /// >Methode, um Pins für den Weltkarten-Viewer zu laden
        /// </summary>
        /// <param name="pins">List vom Typ Pin von Xamarin.Forms.Maps-API</param>
        void LoadMapPins(List<Pin> pins);
    }
}
