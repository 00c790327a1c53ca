namespace Elnevik.UI.Viewer
{
    /// <summary>
    /// Viewer-Status
    /// </summary>
    public enum VIEWERSTATUS
    {
        /// <summary>
        /// Viewer ist erlaubt.
        /// </summary>
        ENABLED,
        /// <summary>
        /// Viewer ohne Datei.
        /// </summary>
        ONLINE,
        /// <summary>
        /// Viewer wird nicht unterstützt.
        /// </summary>
        UNSUPPORTED,
        /// <summary>
        /// Viewer ohne Datei.
        /// </summary>
        NOFILE,
        /// <summary>
        /// Fehler bei der Nutzung.
        /// </summary>
        ERROR
    }
}
