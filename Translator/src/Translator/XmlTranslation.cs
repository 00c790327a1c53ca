/*
 * Builds a flat list of translations from XML, loading the document from the file path only when
 * no document is passed in. Each key element under a translations element becomes one Translation,
 * taking its language from the key or else from the enclosing block. Any exception during the read
 * makes the method return null rather than a partial list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Translator {
    public class XmlTranslation {
        public static List<Translation> ReadXmlTranslations(string inputFile = null, XDocument doc = null) {
            try {
                List<Translation> ret = new List<Translation>();
                if (doc == null) {
                    doc = XDocument.Load(inputFile);
                }

                foreach (XElement l in doc.Descendants("translations")) {
                    // The block's lang attribute is the default language for its keys; it may be
                    // null.
                    string lang = l.Attribute("lang") == null ? null : l.Attribute("lang").Value;
                    Console.WriteLine("lang: " + lang);

                    foreach (XElement k in l.Descendants("key")) {
                        // A key's own lang attribute overrides the block default.
                        string trLang = k.Attribute("lang") == null ? lang : k.Attribute("lang").Value;
                        string key = k.Attribute("name").Value;
                        // A missing gen attribute means false; a value bool.Parse rejects throws
                        // and ends in the null return.
                        bool gen = k.Attribute("gen") != null && bool.Parse(k.Attribute("gen").Value);
                        // Literal backslash-n sequences in the text become real newlines.
                        string trad = k.Value.Replace("\\n", "\n");
                        string info = k.Attribute("info") == null ? null : k.Attribute("info").Value;
                        Translation trans = new Translation(key, trad, trLang, gen, info);
                        ret.Add(trans);
                    }
                }

                return ret;
            }
            catch (Exception) {
                return null;
            }
        }
    }
}
