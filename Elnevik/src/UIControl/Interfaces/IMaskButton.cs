using SelriVex.Control;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Delegate für MaskButton-Event
    /// </summary>
    /// <param name="sender">Sender-Objekt</param>
    public delegate void MaskButtonEventHandler(IMaskButton sender);

/// <summary>
/// Interface für die Maske
/// </summary>
public interface IMaskButton
    {
        //Methods
        /// <summary>
        /// Setter + Getter-Methode für den Text des Buttons
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Setter + Getter-Methode, ob der Button sichtbar ist
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Setter + Getter-Methode, in welche Zeile der FormMask der Button soll
        /// </summary>
        int MaskRow { get; set; }

        /// <summary>
        /// Setter + Getter-Methode, in welche Spalte der FormMask der Button soll
        /// </summary>
        int MaskColumn { get; set; }

        /// <summary>
        /// Event für den Label-Button
        /// </summary>
        event MaskButtonEventHandler Clicked;

        /// <summary>
        /// Methode, um den Button aus der Maskendefinition aufzubauen (Text, Icon, Farben, Spalten)
        /// </summary>
        /// <param name="button">Button-Details</param>
        void BuildButton(EcmClientMaskButton button);
    }
}
