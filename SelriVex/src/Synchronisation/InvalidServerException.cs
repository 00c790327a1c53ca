namespace SelriVex.Synchronisation
{
    /// <summary>
    /// The server URL does not answer as the web service: its reply is no SOAP.
    /// </summary>
    public class InvalidServerException : SyncException
    {
        public InvalidServerException(string url) : base("Invalid server URL: " + url)
        {
        }
    }
}
