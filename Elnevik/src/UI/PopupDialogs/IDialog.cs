namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// Enum, welches beim PopupDialog als Position genommen wird.
    /// Beziehen sich meistens auf das UI
    /// </summary>
    public enum DialogPosition
    {
        /// <summary>
        /// As the first member, Center is the default value of any DialogPosition that is never
        /// assigned.
        /// </summary>
        Center,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }

    /// <summary>
    /// Interface um einen Dialog anzulegen
    /// </summary>
    public interface IDialog
    {
        /// <summary>
        /// Position des Dialog UIs
        /// </summary>
        DialogPosition Position { get; }
        /// <summary>
        /// Bool, der angibt, ob der Dialog gerade ausgeblendet ist
        /// </summary>
        bool IsDismissed { get; }
        /// <summary>
        /// Bool, der angibt, ob der Dialog die Navigation bleiben soll,
        /// falls diese zurückgeblättert wird.
        /// </summary>
        bool PersistOnDisappearing { get; }
        /// <summary>
        /// Bool, der angibt, ob der Dialog flüchtig ist, sprich bei verlassen der Navigation sofort disposable wird
        /// </summary>
        bool IsVolatile { get; }
        /// <summary>
        /// Bool, der angibt, ob der Dialog im Vordergrund angezeigt werden soll.
        /// </summary>
        bool IsForeground { get; }

        /// <summary>
        /// Methode, um den Dialog anzeigen zu lassen
        /// </summary>
        void Appear();
        /// <summary>
        /// Methode, um den Dialog auszublenden.
        /// </summary>
        void Dismiss();
    }
}
