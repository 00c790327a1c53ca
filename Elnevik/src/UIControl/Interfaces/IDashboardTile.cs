using System;
using Xamarin.Forms;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Interface für die einzelnen Kacheln des Dashboards.
    /// </summary>
    public interface IDashboardTile
    {
        /// <summary>
        /// Methode, um das "Clicked"-Event zu verwenden.
        /// </summary>
        public event EventHandler Clicked;
        /// <summary>
        /// Methode, um das "LongClicked"-Event zu verwenden.
        /// </summary>
        public event EventHandler LongClicked;

        /// <summary>
        /// Setter+Getter-Methode für die Titelzeile
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// Setter+Getter-Methode für das Icon
        /// </summary>
        string Icon { get; set; }
        /// <summary>
        /// Setter+Getter-Methode für den Count-Wert
        /// </summary>
        long Count { get; set; }
        /// <summary>
        /// Setter+Getter-Methode für die Anzeige des Count-Wertes
        /// </summary>
        bool ShowCount { get; set; }
        /// <summary>
        /// Setter+Getter-Methode für den Tiles-Status
        /// </summary>
        DashboardTileStatus Status { get; set; }

        /// <summary>
        /// Setter+Getter-Methode für die Hintergrundfarbe der Kachel
        /// </summary>
        Color BackgroundColor { get; set; }
        /// <summary>
        /// Setter+Getter-Methode für die Textfarbe der Kachel
        /// </summary>
        Color TextColor { get; set; }
        /// <summary>
        /// Setter+Getter-Methode für die Iconfarbe der Kachel
        /// </summary>
        Color IconColor { get; set; }


    }
}
