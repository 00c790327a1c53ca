/*
 * Provides the file paths used for the database and for documents.
 */
namespace SelriVex.Tools
{
    public interface IFileHelper
    {
        string DatabaseFilePath { get; }
        string DocumentFilePath { get; }
    }
}
