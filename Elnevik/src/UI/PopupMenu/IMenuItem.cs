namespace Elnevik.UI.PopupMenu
{
    /// <summary>
    /// Marker for the rows of a PopupMenu: a MenuEntry (clickable) or a MenuSeparator (line).
    /// PopupMenu skips any other kind.
    /// </summary>
    public interface IMenuItem
    {
    }
}
