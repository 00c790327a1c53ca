using SelriVex.Context;
using System.Collections.Generic;

namespace SelriVex.Util
{
    /// <summary>
    /// Keeps what was read from or written to another preference store in memory, so each key is
    /// read from it once.
    /// </summary>
    public class CachedPreferences : IPreferences
    {
        private readonly IPreferences source;
        private readonly Dictionary<string, string> cache = new Dictionary<string, string>();

        public CachedPreferences(IPreferences source)
        {
            this.source = source;
        }

        public string this[string index]
        {
            get => GetPreference(index, null);
            set => SavePreference(index, value);
        }

        public void SavePreference(string key, string value)
        {
            lock (cache)
            {
                source.SavePreference(key, value);
                cache[key] = value;
            }
        }

        /// <summary>
        /// A key that is not stored is not cached, so the fallback of each call applies.
        /// </summary>
        public string GetPreference(string key, string fallback = "")
        {
            lock (cache)
            {
                if (!cache.TryGetValue(key, out var value))
                {
                    value = source.GetPreference(key, null);
                    if (value == null) return fallback;
                    cache[key] = value;
                }
                return value;
            }
        }

        public void DeletePreference(string key)
        {
            lock (cache)
            {
                source.DeletePreference(key);
                cache.Remove(key);
            }
        }

        public void Clear()
        {
            lock (cache)
            {
                source.Clear();
                cache.Clear();
            }
        }
    }
}
