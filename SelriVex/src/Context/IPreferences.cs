/*
 * String key-value preference store with indexer access plus explicit save, read with a fallback,
 * delete and clear operations.
 */
namespace SelriVex.Context {
    public interface IPreferences {
        string this[string index] { get; set; }

        void SavePreference(string key, string value);
        string GetPreference(string key, string fallback = "");
        void DeletePreference(string key);
        void Clear();

    }
}
