/*
 * Holds one translated string with its key, language, optional extra info and a generated flag,
 * and defines how an entry prints and compares. Equality depends on key and language only, so
 * entries that differ just in text or info count as equal.
 */
namespace Translator {
    // The object saved in the Translation dictionary
    public class Translation {
        string key;
        string langTranslation;
        string language;
        bool generated;
        /// <summary>
        /// Optional note; when null, ToString leaves it out.
        /// </summary>
        string info;

        // Key Property
        public string Key {
            get {
                return key;
            }
            set {
                key = value;
            }
        }

        // LangTranslation Property
        public string LangTranslation {
            get {
                return langTranslation;
            }
            set {
                langTranslation = value;
            }
        }

        // Language Property
        public string Language {
            get {
                return language;
            }
            set {
                language = value;
            }
        }

        // Generated Property
        public bool Generated {
            set {
                generated = value;
            }
        }

        // Info Property
        public string Info {
            get {
                return info;
            }
            set {
                info = value;
            }
        }

        public Translation(string key, string langTranslation, string language, bool generated, string info = null) {
            Key = key;
            LangTranslation = langTranslation;
            Language = language;
            Generated = generated;
            Info = info;
        }

        // ToString used for the ToString of a dictionnary <string, Translation>.ToString
        // Light not to execute more than needed.
        public override string ToString() {
            // For key "hello", language "fr", text "bonjour" and null info this gives hello (fr) =
            // 'bonjour'; with info "x" it adds " x" after the quote.
            return Key + " (" + Language + ") = '" + LangTranslation + "'" + (Info == null ? "" : (" " + Info));
        }

        public override bool Equals(object obj)
        {
            // The exact runtime type must match, so a subclass instance never equals a plain
            // Translation even with the same key and language.
            return obj != null
                && obj.GetType() == GetType()
                && (Key == ((Translation)obj).Key)
                && (Language == ((Translation)obj).Language);
        }
    }
}
