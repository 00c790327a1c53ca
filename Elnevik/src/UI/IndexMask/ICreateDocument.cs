namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// Delegate, falls auf den CreateButton geklickt wird
    /// </summary>
    public delegate void CreateEvent();

    /// <summary>
    /// Interface für den CreateButton
    /// </summary>
    public interface ICreateDocument
    {
        /// <summary>
        /// Methode, um Event zu nutzen
        /// </summary>
        event CreateEvent CreateDocument;

        /// <summary>
        /// Methode, um den CreateButton verstecken/anzeigen zu lassen
        /// </summary>
        /// <param name="visible">Bool, der angibt, ob der Button sichtbar sein soll</param>
        void SetCreateButtonVisible(bool visible);
    }
}
