using System.Collections.Generic;
using SelriVex.Control;
using SelriVex.Storage;
using Elnevik.UI;

using Xamarin.Forms;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Delegate + Event für Wertwechsel
    /// </summary>
    /// <param name="sender">Sender-Objekt</param>
    /// <param name="value">Wert, der ErrorLevel signalisiert</param>
    public delegate void OnValueChangedEvent(IMaskField sender, object value);

    /// <summary>
    /// Delegate + Event für Feldveränderungen
    /// </summary>
    /// <param name="sender">Sender-Objekt</param>
    public delegate void MaskFieldEventHandler(IMaskField sender);

/// <summary>
/// Interface für Maskenfelder
/// </summary>
public interface IMaskField
    {
        //Methods
        /// <summary>
        /// Methode, um die Felder zu bereinigen
        /// </summary>
        void Clean();

        /// <summary>
        /// Referenz zu der Seite der IndexMask
        /// </summary>
        INavigation Navigation { get; }
        /// <summary>
        /// Setter + Getter, in welche Zeile das Formfeld soll
        /// </summary>
        int MaskRow { get; set; }
        /// <summary>
        /// Setter + Getter, in welche Spalte das Formfeld soll
        /// </summary>
        int MaskColumn { get; set; }
        /// <summary>
        /// Setter + Getter, welcher Wert vorhanden ist
        /// </summary>
        object Value { get; set; }
        /// <summary>
        /// Setter + Getter, welche Label vor dem Feld angezeigt werden soll
        /// </summary>
        string Label { get; set; }
        /// <summary>
        /// Methode, um Daten zu verarbeiten
        /// </summary>
        /// <param name="type">Feld-Details</param>
        void Build(EcmClientMaskField type);

        /// <summary>
        /// Methode, um Eingabe zu beenden
        /// </summary>
        void ForceFinalize();

        //InfoButton
        /// <summary>
        /// Setter + Getter, ob der Information-Button verfügbar ist
        /// </summary>
        bool InfoButtonVisible { get; set; }

        /// <summary>
        /// Event für den Info-Button
        /// </summary>
        event MaskFieldEventHandler InfoClicked;

        //ActionButton
        /// <summary>
        /// Setter + Getter, ob der Action-Button verfügbar ist
        /// </summary>
        bool ActionButtonVisible { get; set; }
        /// <summary>
        /// Setter + Getter, um die Icon-Source anzeigen zu lassen
        /// </summary>
        string ActionButtonSource { get; set; }

        /// <summary>
        /// Event für den Action-Button
        /// </summary>
        event MaskFieldEventHandler ActionButtonClicked;

        /// <summary>
        /// Setter + Getter für Einheit
        /// </summary>
        string UnitSign { get; set; }

        /// <summary>
        /// Setter + Getter, ob das Feld ein Lookup-Feld ist
        /// </summary>
        bool IsLookup { get; set; }

        /// <summary>
        /// Event um den Wert zu ändern
        /// </summary>
        event OnValueChangedEvent ValueChanged;

        /// <summary>
        /// Setter + Getter, ob das Feld ein Pflichtfeld ist
        /// </summary>
        bool Required { get; set; }

        //Format
        /// <summary>
        /// Setter + Getter, ob das Feld editierbar ist
        /// </summary>
        bool EnableValueField { get; set; }
        /// <summary>
        /// Event, wenn das Feld ausgewählt ist
        /// </summary>
        event MaskFieldEventHandler Selected;
        /// <summary>
        /// Event, wenn das Lookup-Feld ausgewählt ist
        /// </summary>
        event MaskFieldEventHandler LookupClicked;

        /// <summary>
        /// Setter + Getter, ob das Feld sichtbar ist
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Setter + Getter, für die Feldfarbe
        /// </summary>
        Color CellColor { get; set; }
        /// <summary>
        /// Setter + Getter, für die Textfarbe
        /// </summary>
        Color TextColor { get; set; }
        /// <summary>
        /// Setter + Getter, für die Rahmenfarbe
        /// </summary>
        Color BorderColor { get; set; }

        /// <summary>
        /// Methode, um Checkliste zu laden
        /// </summary>
        void SetChecklistLoading();

        /// <summary>
        /// Methode, um Checkliste aufzufüllen
        /// </summary>
        /// <param name="entries">Einträge der Checkliste</param>
        /// <param name="valueFieldName">Value-Fieldname</param>
        /// <param name="displayFieldName">Textzeile des Checklistenfelds</param>
        void PopulateCheckList(IEnumerable<SelriVex.Storage.Entry> entries, string valueFieldName, string displayFieldName);
    }
}
