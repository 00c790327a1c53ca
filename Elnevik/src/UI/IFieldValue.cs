namespace Elnevik.UI
{
    /// <summary>
    /// Delegate, falls sich ein Wert ändert
    /// </summary>
    /// <param name="value">neuer Wert</param>
    internal delegate void ValueChangedEvent(object value);

    /// <summary>
    /// Interface, um den Wert eines Feldes zu lesen und zu setzen
    /// </summary>
    internal interface IFieldValue
    {
        /// <summary>
        /// Methode, um den Wert zu aktualisieren
        /// </summary>
        /// <param name="value">neuer Wert</param>
        void UpdateValue(object value);

        /// <summary>
        /// Methode, um den aktuellen Wert zu holen
        /// </summary>
        /// <returns>aktueller Wert</returns>
        object GetValue();
    }
}
