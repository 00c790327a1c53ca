using Elnevik.Context;
using SelriVex.Context;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// App-wide settings (the same for every account) and the list of accounts. They are kept in
    /// the file globalconfig.xml in the base folder (IBaseUrl), read on first use and written again
    /// by every setter, so they survive a restart. An account is stored by its identifier and opened
    /// again with XamarinContext.CreateContext.
    /// </summary>
    public static class GlobalConfig
    {
        private const string FileName = "globalconfig.xml";

        private static readonly object sync = new object();
        private static Dictionary<string, string> settings;
        private static string loadedFolder;
        private static readonly List<XamarinContext> contextList = new List<XamarinContext>();
        private static XamarinContext currentContext;

        #region Settings
        /// <summary>
        /// Debug mode: more information in dialogs, the log is kept on reset.
        /// </summary>
        public static bool DEBUG { get => GetBool(nameof(DEBUG)); set => SetBool(nameof(DEBUG), value); }
        public static bool COOLMODE { get => GetBool(nameof(COOLMODE)); set => SetBool(nameof(COOLMODE), value); }
        public static bool LOGSQL { get => GetBool(nameof(LOGSQL)); set => SetBool(nameof(LOGSQL), value); }
        public static bool DEBUGCONSOLE { get => GetBool(nameof(DEBUGCONSOLE)); set => SetBool(nameof(DEBUGCONSOLE), value); }
        public static bool FULLSCREEN { get => GetBool(nameof(FULLSCREEN)); set => SetBool(nameof(FULLSCREEN), value); }
        public static bool FULLSCREEN_NAVIGATIONBAR { get => GetBool(nameof(FULLSCREEN_NAVIGATIONBAR)); set => SetBool(nameof(FULLSCREEN_NAVIGATIONBAR), value); }
        /// <summary>
        /// Photos taken in the app are also saved to the device's gallery.
        /// </summary>
        public static bool GALLERYEXPORT { get => GetBool(nameof(GALLERYEXPORT)); set => SetBool(nameof(GALLERYEXPORT), value); }

        /// <summary>
        /// Push token of this installation, empty while none was received.
        /// </summary>
        public static string PUSHTOKENID { get => Get(nameof(PUSHTOKENID)); set => Set(nameof(PUSHTOKENID), value); }
        /// <summary>
        /// Connection of the last account before a reset, offered again on the connection page.
        /// </summary>
        public static string LAST_URL { get => Get(nameof(LAST_URL)); set => Set(nameof(LAST_URL), value); }
        public static string LAST_LOGIN { get => Get(nameof(LAST_LOGIN)); set => Set(nameof(LAST_LOGIN), value); }
        /// <summary>
        /// Stored in plain text in the settings file; SettingsPage keeps it only in debug mode.
        /// </summary>
        public static string LAST_PW { get => Get(nameof(LAST_PW)); set => Set(nameof(LAST_PW), value); }

        /// <summary>
        /// Camera resolution level as shown to the user (App.HR_RESLEVEL).
        /// </summary>
        internal static string RESLEVEL { get => Get(nameof(RESLEVEL)); set => Set(nameof(RESLEVEL), value); }
        #endregion

        #region Accounts
        /// <summary>
        /// The accounts of this installation. Callers may change the list; it is written to the
        /// file with the next setter or change of the current account.
        /// </summary>
        public static List<XamarinContext> ContextList
        {
            get
            {
                EnsureLoaded();
                return contextList;
            }
        }

        /// <summary>
        /// The account the app shows; null while there is none. App.UpdateContext switches it.
        /// </summary>
        public static XamarinContext CurrentContext
        {
            get
            {
                EnsureLoaded();
                return currentContext;
            }
        }

        /// <summary>
        /// Makes the account the current one, adds it to the list if it is not there yet, and
        /// writes the file.
        /// </summary>
        internal static void SelectContext(XamarinContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            lock (sync)
            {
                EnsureLoaded();
                if (!contextList.Contains(context))
                {
                    contextList.Add(context);
                }
                currentContext = context;
                Save();
            }
        }
        #endregion

        /// <summary>
        /// The app-wide settings as text for the information dialog, with the place of the given
        /// account in the account list.
        /// </summary>
        public static string GetHRInformation(EcmContext context)
        {
            EnsureLoaded();
            var sb = new StringBuilder();
            int index = context is XamarinContext xContext ? contextList.IndexOf(xContext) : -1;
            sb.Append("Accounts: ").Append(contextList.Count);
            if (index >= 0)
            {
                sb.Append(" (").Append(index + 1).Append('/').Append(contextList.Count).Append(')');
            }
            sb.Append('\n').Append(Translator.Dic.Resolution).Append(": ").Append(App.HR_RESLEVEL);
            sb.Append('\n').Append("Gallery export: ").Append(OnOff(GALLERYEXPORT));
            sb.Append('\n').Append("Push: ").Append(string.IsNullOrEmpty(PUSHTOKENID) ? "-" : "registered");
            sb.Append('\n').Append("Debug: ").Append(OnOff(DEBUG));
            if (DEBUG)
            {
                sb.Append('\n').Append("Log SQL: ").Append(OnOff(LOGSQL));
                sb.Append('\n').Append("Debug console: ").Append(OnOff(DEBUGCONSOLE));
                sb.Append('\n').Append("Fullscreen: ").Append(OnOff(FULLSCREEN)).Append(" / navigation bar: ").Append(OnOff(FULLSCREEN_NAVIGATIONBAR));
                sb.Append('\n').Append("Cool mode: ").Append(OnOff(COOLMODE));
            }
            return sb.ToString();
        }

        private static string OnOff(bool value) => value ? "on" : "off";

        private static string Get(string key)
        {
            lock (sync)
            {
                EnsureLoaded();
                return settings.TryGetValue(key, out var value) ? value : "";
            }
        }

        private static void Set(string key, string value)
        {
            lock (sync)
            {
                EnsureLoaded();
                settings[key] = value ?? "";
                Save();
            }
        }

        private static bool GetBool(string key) => bool.TryParse(Get(key), out bool value) && value;

        private static void SetBool(string key, bool value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        private static string BaseFolder => DependencyService.Get<IBaseUrl>().Get();

        /// <summary>
        /// Reads the file once per base folder (a host, e.g. a test, may switch the folder). A
        /// missing file gives the defaults (all off, no account); an unreadable one is logged and
        /// treated the same.
        /// </summary>
        private static void EnsureLoaded()
        {
            lock (sync)
            {
                string folder = BaseFolder;
                if (settings != null && folder == loadedFolder) return;
                settings = new Dictionary<string, string>();
                loadedFolder = folder;
                contextList.Clear();
                currentContext = null;

                string path = Path.Combine(folder, FileName);
                if (!File.Exists(path)) return;

                XDocument document;
                try
                {
                    document = XDocument.Load(path);
                }
                catch (Exception e)
                {
                    TryLog(e);
                    return;
                }
                foreach (XElement setting in document.Root.Elements("setting"))
                {
                    string key = (string)setting.Attribute("key");
                    if (!string.IsNullOrEmpty(key))
                    {
                        settings[key] = setting.Value;
                    }
                }
                foreach (XElement account in document.Root.Elements("account"))
                {
                    string id = (string)account.Attribute("id");
                    if (string.IsNullOrEmpty(id) || contextList.Any(c => c.ContextIdentifier == id)) continue;
                    XamarinContext context = XamarinContext.CreateContext(id);
                    contextList.Add(context);
                    if ((bool?)account.Attribute("current") == true)
                    {
                        currentContext = context;
                    }
                }
                currentContext = currentContext ?? contextList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes settings and accounts to a temporary file first and then replaces the old one, so
        /// a failed write leaves the previous file in place.
        /// </summary>
        private static void Save()
        {
            var root = new XElement("globalConfig",
                settings.OrderBy(s => s.Key, StringComparer.Ordinal).Select(s => new XElement("setting", new XAttribute("key", s.Key), s.Value)),
                contextList.Select(c => new XElement("account",
                    new XAttribute("id", c.ContextIdentifier),
                    c == currentContext ? new XAttribute("current", true) : null)));
            string path = Path.Combine(loadedFolder, FileName);
            string temp = path + ".tmp";
            new XDocument(root).Save(temp);
            File.Move(temp, path, true);
        }

        private static void TryLog(Exception e)
        {
            try
            {
                Log.Error(LOG_CHANNEL.CORE, "Could not read " + FileName + ".", e);
            }
            catch (Exception)
            {
                // no log yet
            }
        }
    }
}
