using SelriVex.Control;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Interface für Seperatoren
    /// </summary>
    public interface IMaskSeparator
    {
        //Methods
        /// <summary>
        /// Setter + Getter, welche Überschrift der Seperator haben soll
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Setter + Getter, ob der Seperator sichtbar ist
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Setter + Getter, ob der Seperator editierbar ist
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Setter + Getter, ob der Header auf der Form gezeigt wird
        /// </summary>
        bool ShowHeader { get; set; }

        /// <summary>
        /// Setter + Getter, ob der inhaltliche Teil des Seperators angezeigt wird
        /// </summary>
        bool ShowContent { get; set; }

        /// <summary>
        /// Setter + Getter, ob der Seperator minimierbar ist
        /// </summary>
        bool AllowMinimize { get; set; }
        /// <summary>
        /// Methode, um Zeilen in Seperatoren aktivieren/deaktiviern zu lassen.
        /// </summary>
        /// <param name="maskRow">Masken-Zeile</param>
        /// <param name="visible">Bool, der angibt ob die Zeile in diesem Seperator sichtbar sein soll.</param>
        void SetRowVisible(int maskRow, bool visible);

        /// <summary>
        /// Methode, um herauszubekommen ob Zeile in diesem Seperator aktiviert ist.
        /// </summary>
        /// <param name="maskRow">Zeile, welche überprüft werden soll</param>
        /// <returns>true, wenn Zeile aktiviert ist, false, wenn Zeile nicht aktiviert</returns>
        bool IsRowVisible(int maskRow);

        /// <summary>
        /// Methode, um ein Feld in den Seperator einzufügen
        /// </summary>
        /// <param name="maskField">Feld</param>
        void InsertField(IMaskField maskField);

        /// <summary>
        /// Methode, um Label in den Seperator einzufügen
        /// </summary>
        /// <param name="maskLabel">Label</param>
        void InsertLabel(IMaskLabel maskLabel);

        /// <summary>
        /// Methode, um Button in den Seperator einzufügen
        /// </summary>
        /// <param name="maskButton">Button</param>
        void InsertButton(IMaskButton maskButton);

        /// <summary>
        /// Methode, um abzufragen ob Feld in diesem Seperator ist.
        /// </summary>
        /// <param name="maskField">Feld</param>
        /// <returns>true falls Feld in diesem Seperator</returns>
        bool ContainsField(IMaskField maskField);
        /// <summary>
        /// Methode, um abzufragen ob Label in diesem Seperator ist.
        /// </summary>
        /// <param name="maskField">Label</param>
        /// <returns>true falls Label in diesem Seperator</returns>
        bool ContainsLabel(IMaskLabel maskField);
        /// <summary>
        /// Methode, um abzufragen ob Button in diesem Seperator ist.
        /// </summary>
        /// <param name="maskField">Button</param>
        /// <returns>true falls Button in diesem Seperator</returns>	
        bool ContainsButton(IMaskButton maskButton);

        /// <summary>
        /// Methode, um den Seperator aufzubauen
        /// </summary>
        /// <param name="separator"></param>
        void BuildSeparator(EcmClientMaskSeparator separator);
    }
}
