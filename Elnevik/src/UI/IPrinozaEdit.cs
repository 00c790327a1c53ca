using System;
using static Elnevik.UI.PrinozaEntry;

namespace Elnevik.UI
{
    /// <summary>
    /// Interface, für die Verwendung von dem viewer PrinozaEdit und PrinozaViewEdit
    /// </summary>
    public interface IPrinozaEdit
    {
        /// <summary>
        /// Event, wenn das Feld ausgewählt ist
        /// </summary>
        event EventHandler Selected;
        /// <summary>
        /// Event, wenn das Feld editiert wird
        /// </summary>
        event EventHandler Editing;
        /// <summary>
        /// Event beim Verlassen des Feldes
        /// </summary>
        event EventHandler Finalized;
        /// <summary>
        /// Event wenn das Lookup-Feld ausgewählt wird
        /// </summary>
        event EventHandler LookupClicked;
        /// <summary>
        /// Event bei drücken des Information-Buttons
        /// </summary>
        event EventHandler InfoClicked;
        /// <summary>
        /// Event beim fokussieren des Feldes
        /// </summary>
        event EventHandler Focused;

        /// <summary>
        /// String, einzutragender Wert
        /// </summary>
        string Text { get; set; }
        /// <summary>
        /// Werteart des Feldes (relevant bei numerischen Entrys)
        /// </summary>
        EntryTypeEnum EntryType { get; set; }
        /// <summary>
        /// Anzahl der Zeilen für das Feld
        /// </summary>
        int Lines { get; set; }
        /// <summary>
        /// Einheit
        /// </summary>
        string Unit { get; set; }
        /// <summary>
        /// Position des Wertes
        /// </summary>
        Xamarin.Forms.TextAlignment HorizontalTextAlignment { get; set; }
        /// <summary>
        /// Bool, der angibt, ob das Feld ausgewählt werden kann
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>
        /// Bool, der angibt, ob das Feld ein Lookup-Feld ist
        /// </summary>
        bool IsLookup { get; set; }
        /// <summary>
        /// Farbe des Rahmens
        /// </summary>
        Xamarin.Forms.Color BorderColor { get; set; }
        /// <summary>
        /// Farbe des Textes
        /// </summary>
        Xamarin.Forms.Color TextColor { get; set; }
        /// <summary>
        /// Anzahl der Spalten des TextFeldes
        /// </summary>
        int TextAreaColumns { get; set; }

        /// <summary>
        /// Ends the current input from code instead of through the user leaving the field. The
        /// interface leaves open whether Finalized is also raised.
        /// </summary>
        void FinalizeInput();
    }
}
