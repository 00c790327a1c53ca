namespace Elnevik
{
    /// <summary>
    /// Service für HttpClient
    /// </summary>
    public interface IBaseUrl
    {
        /// <summary>
        /// Liefert BaseResources/BaseCache abhängig vom Betriebssystem:
        /// Android: /data/user/0/com.elnevik.mreader/.local/share
        /// WIndows: C:\ProgramData\Elnevik\mreader-share, in 
        /// </summary>
        /// <returns>Hauptverzeichnis für RessourceManager, Cache u.ä.</returns>
        string Get();
    }
}
