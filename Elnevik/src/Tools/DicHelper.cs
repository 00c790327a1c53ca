using SelriVex.Context;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Translator;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// Puts the interface strings of an account's language into Translator.Dic and into the app's
    /// resources, where the XAML takes them as DynamicResource under the name of the Dic property
    /// (e.g. {DynamicResource Cancel}).
    /// </summary>
    public static class DicHelper
    {
        private static readonly object sync = new object();

        /// <summary>
        /// The string properties of Dic with their private setters, without CurrentLanguage.
        /// </summary>
        private static readonly PropertyInfo[] properties = typeof(Dic)
            .GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(string) && p.GetSetMethod(true) != null && p.Name != nameof(Dic.CurrentLanguage))
            .ToArray();

        /// <summary>
        /// The English texts Dic starts with, taken before the first language is applied, so a
        /// string the new language lacks falls back to English and not to the previous language.
        /// </summary>
        private static readonly Dictionary<string, string> defaults = properties.ToDictionary(p => p.Name, p => (string)p.GetValue(null));

        /// <summary>
        /// Loads the language of the account (Config.LOCALE, e.g. "de" or "de_DE"; unknown or empty
        /// gives English) with Dic.Init, writes its texts into Dic and refreshes the resources.
        /// A language that cannot be loaded is logged and leaves English.
        /// </summary>
        public static void Init(EcmContext context)
        {
            string code = LanguageCode(context?.Config.LOCALE);
            List<Translation> translations = null;
            try
            {
                translations = Dic.Init(code);
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.CORE, "Could not load the language '" + code + "'.", e);
            }

            var texts = new Dictionary<string, string>(defaults);
            foreach (Translation translation in translations ?? Enumerable.Empty<Translation>())
            {
                if (translation?.Key != null && translation.LangTranslation != null && texts.ContainsKey(translation.Key))
                {
                    texts[translation.Key] = translation.LangTranslation;
                }
            }

            lock (sync)
            {
                foreach (PropertyInfo property in properties)
                {
                    property.GetSetMethod(true).Invoke(null, new object[] { texts[property.Name] });
                }
            }

            // Resource changes update the views bound to them, so they happen on the main thread.
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(ApplyResources);
            }
            else
            {
                ApplyResources();
            }
        }

        /// <summary>
        /// Writes the current Dic texts into the app's resources under their property names.
        /// </summary>
        internal static void ApplyResources()
        {
            ResourceDictionary resources = Application.Current?.Resources;
            if (resources == null) return;
            foreach (PropertyInfo property in properties)
            {
                resources[property.Name] = (string)property.GetValue(null);
            }
        }

        /// <summary>
        /// "de_DE", "de-DE" and "DE" give "de"; Dic.Init maps codes it does not know to English.
        /// </summary>
        private static string LanguageCode(string locale)
        {
            if (string.IsNullOrWhiteSpace(locale)) return "std";
            string code = locale.Trim().Split('_', '-')[0].ToLowerInvariant();
            return code.Length == 0 ? "std" : code;
        }
    }
}
