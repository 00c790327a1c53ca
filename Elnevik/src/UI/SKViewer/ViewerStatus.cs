namespace Elnevik.UI.SKViewer
{
    /// <summary>
    /// State of a <see cref="BaseViewer"/>: READY shows the content, ERROR the viewer's
    /// ErrorMessage instead.
    /// </summary>
    public enum ViewerStatus
    {
        READY,
        ERROR
    }
}
