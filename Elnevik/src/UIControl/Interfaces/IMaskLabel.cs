using Xamarin.Forms;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Interface für FormMasken-Label
    /// </summary>
    public interface IMaskLabel
    {
        //Methods
        /// <summary>
        /// Setter + Getter, was für ein Text angezeigt werden soll
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Setter + Getter, ob das Label sichtbar ist
        /// </summary>
        bool IsVisible { get; set; }

        //Format
        /// <summary>
        /// Setter + Getter, um die Textfarbe zu ändern
        /// </summary>
        Color TextColor { get; set; }
        /// <summary>
        /// Setter + Getter, ob das Label in fett angezeigt werden soll
        /// </summary>
        bool Bold { get; set; }

        /// <summary>
        /// Setter + Getter, ob das Label in kursiv angezeigt werden soll
        /// </summary>
        bool Italic { get; set; }

        /// <summary>
        /// Setter + Getter, ob das Label unterstrichen ist
        /// </summary>
        bool Underline { get; set; }

        /// <summary>
        /// Setter + Getter, wie das Label ausgerichtet wird.
        /// </summary>
        string TextAlign { get; set; }

        /// <summary>
        /// Setter + Getter, um die Schriftgröße anpassen zu können
        /// </summary>
        double FontSize { get; set; }

        /// <summary>
        /// Setter + Getter, in welche Zeile soll 
        /// </summary>
        int MaskRow { get; set; }
        /// <summary>
        /// Setter + Getter, in welche Spalte soll
        /// </summary>
        int MaskColumn { get; set; }
    }
}
