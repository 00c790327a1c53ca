using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace Elnevik.UI
{
    /// <summary>
    /// Delegate, falls Pins entweder von Maps oder von den Tiles verändert werden
    /// </summary>
    public delegate void NewPinsDelegate();

    /// <summary>
    /// Interface, um Pins zur Verfügung zu stellen
    /// </summary>
    public interface IPinSource
    {
        /// <summary>
        /// Methode, um Event zu nutzen
        /// </summary>
        event NewPinsDelegate NotifyPinsUpdate;

        /// <summary>
        /// Async Task um die Kachel-Pins zu holen
        /// </summary>
        /// <returns>Liste vom Type "SKViewer.MapPin"</returns>
        Task<List<SKViewer.MapPin>> GetTilePins();
        /// <summary>
        /// Async Task, um die Weltkarten-Pins zu holen
        /// </summary>
        /// <returns>Liste vom Type "Pin", welche von Xamarin.Forms.Maps zur Verfügung gestellt wird</returns>
        Task<List<Pin>> GetMapPins();

    }
}
