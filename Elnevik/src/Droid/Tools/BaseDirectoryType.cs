namespace Elnevik.Droid.Tools
{
    /// <summary>
    /// Verzeichnistyp, wird evtl. noch benötigt.
    /// </summary>
    public enum BaseDirectoryType
    {
        /// <summary>
        /// Implicit values 0, 1 and 2 follow the declaration order.
        /// </summary>
        Internal,
        ExternalPrimary,
        ExternalSecondary
    }
}
