using Xamarin.Forms;

namespace Elnevik.UIControl.Interfaces
{
    /// <summary>
    /// Interface um das Maskenformular zu setzen
    /// </summary>
    public interface IMaskForm
    {
        /// <summary>
        /// Referenz holen, um auf die Navigation zuzugreifen
        /// </summary>
        INavigation Navigation { get; }

        //Methods
        /// <summary>
        /// Methode um Seperatoren einzufügen
        /// </summary>
        /// <returns>Seperator</returns>
        IMaskSeparator AddSeparator();
        /// <summary>
        /// Methode, um Felder einzufügen
        /// </summary>
        IMaskField AddField(int row, int col);
        /// <summary>
        /// Methode, um Label einzufügen
        /// </summary>
        IMaskLabel AddLabel(int row, int col);
        /// <summary>
        /// Methode, um Button einzufügen
        /// </summary>
        IMaskButton AddButton(int row, int col);

        /// <summary>
        /// Onlyself
        /// </summary>
        /// <param name="message">Nachricht, die ausgegeben werden soll</param>
        /// <param name="icon">Icon</param>
        /// <param name="iconColor">Farbe</param>
        /// <param name="visible">sichtbar machen</param>
        void ShowHint(string message, string icon, string iconColor, bool visible);
    }
}
