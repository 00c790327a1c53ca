using Elnevik.UI.SKViewer;
using System.Collections.Generic;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// Interface, für den DrawableReceiver.PinProxy
    /// </summary>
    public interface IPinProxy
    {
        /// <summary>
        /// Methode, um Pins an den DrawableReceiver zu senden
        /// </summary>
        /// <param name="pins">Liste vom Typ MapPin</param>
        /// <param name="embId">Viewer ID</param>
        /// <param name="elementId">Button ID</param>
        void SendTilePins(List<MapPin> pins, long embId, string elementId);

        /// <summary>
        /// Methode, um Pins an den DrawableReceiver für Weltkarten zu senden
        /// </summary>
        /// <param name="pins">Liste vom Typ WorldMapPin</param>
        /// <param name="embId">Viewer ID</param>
        /// <param name="elementId">Button ID</param>
        void SendMapPins(List<WorldMapPin> pins, long embId, string elementId);

        /// <summary>
        /// Methode, um herauszubekommen mit welchem Viewer der Nutzer gerade arbeitet
        /// </summary>
        /// <returns>string, Viewer Name</returns>
        string getViewerType();
    }
}
