/*
 * Stores string preferences as EcmPreference rows in the database of the given EcmContext, and
 * looks each key up again on every call. SavePreference inserts a row when Find returns null and
 * updates the found row otherwise, so as long as rows are written only here, one key maps to one
 * row.
 */
using SelriVex.Context;
using SelriVex.Control;
using System.Linq;

namespace SelriVex.Util
{
    /// <summary>
    /// Preferences kept as EcmPreference rows (key, value) in the context's database.
    /// </summary>
    public class DatabasePreferencesImpl : IPreferences
    {
        private readonly EcmContext context;

        public DatabasePreferencesImpl(EcmContext context)
        {
            this.context = context;
        }

        public string this[string index]
        {
            // The indexer reads with a null fallback, so a missing key gives null here but ""
            // through GetPreference with its default.
            get => GetPreference(index, null);
            set => SavePreference(index, value);
        }

        private EcmPreference Find(string key)
        {
            return EcmPreference.QuerySingleBy(context, "key", key);
        }

        public void SavePreference(string key, string value)
        {
            var pref = Find(key);
            if (pref == null)
            {
                pref = new EcmPreference(context) { key = key, value = value };
                pref.Insert();
            }
            else
            {
                pref.value = value;
                pref.Update();
            }
        }

        public string GetPreference(string key, string fallback = "")
        {
            var pref = Find(key);
            return pref == null ? fallback : pref.value;
        }

        public void DeletePreference(string key)
        {
            // A missing key does nothing.
            Find(key)?.Delete();
        }

        public void Clear()
        {
            EcmPreference.DeleteAll(context.Database);
        }
    }
}
