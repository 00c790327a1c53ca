using SelriVex.Control;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Elnevik.UI.SKViewer;

namespace Elnevik.UI.Viewer
{

    /// <summary>
    /// Delegate to notify when a viewer has created a pin
    /// </summary>
    public delegate void CreatePinEvent(TileMapView viewer, SKPointI pin);

    /// <summary>
    /// Interface, um verschiedene Viewer-Typen flexibel einsetzen zu können
    /// </summary>
    public interface IMaskViewer
    {
        /// <summary>
        /// Delegating when a new pin has been created by the viewer
        /// </summary>
        event CreatePinEvent? CreatePin;

        /// <summary>
        /// Delegating if a pin has been activated by the viewer
        /// </summary>
        event EventHandler<bool>? PinSelected;
        /// <summary>
        /// Delegating upload pin action.
        /// </summary>
        event EventHandler UploadClicked;

        /// <summary>
        /// Asynchronous method, to build the viewer and load the embedded files
        /// </summary>
        /// <param name="ecmMask">ECM-Information</param>
        /// <param name="dataHolder">Data-Holder</param>
        /// <returns>Async Task</returns>
        Task BuildViewerAsync(EcmClientMask ecmMask, EntryHolder dataHolder);

        /// <summary>
        /// Setter + Getter, ob die Pins automatisch hinzugefügt werden.
        /// </summary>
        bool AutoDownload { get; set; }

        /// <summary>
        /// Setter + Getter, ob neue Pins erlaubt sind.
        /// </summary>
        bool AllowCreate { get; set; }

        /// <summary>
        /// Bool, der angibt ob es Veränderungen gibt, die gespeichert werden müssen.
        /// </summary>
        bool HasChanges { get; }

        /// <summary>
        /// Methode, um das Bild und Pins zu speichern
        /// </summary>
        /// <returns>Async Task</returns>
        Task Save();

        /// <summary>
        /// Methode, um den Viewport (niedrigste Stufe) zu halten.
        /// </summary>
        void ResetViewport();

        /// <summary>
        /// Methode, um den Viewer zu aktualisieren.
        /// </summary>
        /// <returns>Async Task</returns>
        Task Update();

        #region PinReceiver-Methoden

        /// <summary>
        /// Methode, um die Pins auf der Weltkarte durch ein JS-Codeabschnitt
        /// zu zeichnen.
        /// </summary>
        /// <param name="pins">Liste der Pins</param>
        /// <param name="embId">Viewer ID</param>
        /// <param name="elementId">DisplayFileButton ID</param>
        void SendMapPins(List<WorldMapPin> pins, long embId, string elementId);

        /// <summary>
        /// Methode, um die Pins auf der Kachel-Karte durch ein JS-Codeabschnitt
        /// zu zeichnen.
        /// </summary>
        /// <param name="pins">Liste der Pins</param>
        /// <param name="embId">Viewer ID</param>
        /// <param name="elementId">DisplayFileButton ID</param>
        void SendTilePins(List<SKViewer.MapPin> pins, long embId, string elementId);
        #endregion PinReceiver-Methoden


        /// <summary>
        /// Synchronous, unlike Save and Update, so callers cannot await any work it starts.
        /// </summary>
        void CleanMaskViewer();
    }
}
