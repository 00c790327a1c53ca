using Xamarin.Forms;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Beschreibt den Status, den eine Kachel im Dashboard receichen kann
    /// </summary>
    public enum DashboardTileStatus
    {
        /// <summary>
        /// Dienst offline
        /// </summary>
        OFFLINE,
        /// <summary>
        /// Dienst online
        /// </summary>
        ONLINE,
        /// <summary>
        /// Dienst deaktiviert
        /// </summary>
        DISABLED,
        /// <summary>
        /// Fehler im Dienst
        /// </summary>
        ERROR,
        /// <summary>
        /// Verbindung zum Server verloren.
        /// </summary>
        CONNECTION_LOST
    }

    /// <summary>
    /// Interface für ein Dashboard
    /// </summary>
    public interface IDashboard
    {
        /// <summary>
        /// Setter+Getter für einen Rahmen
        /// </summary>
        Thickness Margin { get; set; }
        /// <summary>
        /// Methode, um ein "DashboardTile" anlegen zu lassen.
        /// </summary>
        /// <returns>Wieder eingebaute Kachel für das Dashboard</returns>
        IDashboardTile AddTile();
        /// <summary>
        /// Methode, um die Kacheln vom Dashboard zu "leeren".
        /// </summary>
        void ClearTiles();
    }
}
