using ElneLin;
using SelriVex.Context;
using SelriVex.Localization;
using SelriVex.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Elnevik.Context
{
    /// <summary>
    /// The app's account context: one folder per account under the base folder of the platform
    /// (IBaseUrl), holding the account's SQLite database and its documents.
    /// </summary>
    public class XamarinContext : EcmContext
    {
        private static readonly Dictionary<string, XamarinContext> contexts = new Dictionary<string, XamarinContext>();

        /// <summary>
        /// Raised with the new state when the account switches between online and offline view.
        /// </summary>
        public event EventHandler<bool> OnlineModeChanged;

        private XamarinContext(string identifier, AccountFiles files) : base(OpenDatabase(files.DatabaseFilePath), new SQLiteDaoProvider())
        {
            ContextIdentifier = identifier;
            FileHelper = files;
            UpdateFormatter();
        }

        private static SQLiteDatabase OpenDatabase(string path)
        {
            var database = new SQLiteDatabase(path);
            database.Open();
            return database;
        }

        /// <summary>
        /// The context of the account with that identifier, created once; null creates a new,
        /// unconfigured account.
        /// </summary>
        public static XamarinContext CreateContext(string identifier)
        {
            lock (contexts)
            {
                identifier = identifier ?? Guid.NewGuid().ToString("N");
                if (!contexts.TryGetValue(identifier, out var context))
                {
                    context = new XamarinContext(identifier, new AccountFiles(Path.Combine(BaseFolder, identifier)));
                    contexts[identifier] = context;
                }
                return context;
            }
        }

        /// <summary>
        /// Forgets the created contexts, so the next CreateContext opens the account again.
        /// </summary>
        public static void ClearContextCache()
        {
            lock (contexts)
            {
                contexts.Clear();
            }
        }

        /// <summary>
        /// Switches the account between online and offline view.
        /// </summary>
        public void SetOnlineMode(bool online)
        {
            Config.ONLINEMODE = online;
            OnlineModeChanged?.Invoke(this, online);
        }

        private static string BaseFolder => DependencyService.Get<IBaseUrl>().Get();

        public override IFileHelper FileHelper { get; }
        public override IGeoCoder GeoCoder => DependencyService.Get<IGeoCoder>();
        public override string RuntimePlatform => Device.RuntimePlatform;
        public override string DeviceType => Device.Idiom.ToString();
        public override string ContextIdentifier { get; }

        /// <summary>
        /// Made once per installation and kept in the base folder.
        /// </summary>
        public override string DeviceIdentifier
        {
            get
            {
                var file = Path.Combine(BaseFolder, "device.id");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString());
                }
                return File.ReadAllText(file);
            }
        }

        /// <summary>
        /// Formats values in the account's culture (CULTURESTRING, else LOCALE), or invariant.
        /// </summary>
        public void UpdateFormatter()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            foreach (var name in new[] { Config.CULTURESTRING, Config.LOCALE })
            {
                if (string.IsNullOrWhiteSpace(name)) continue;
                try
                {
                    culture = new CultureInfo(name.Replace('_', '-'));
                    break;
                }
                catch (CultureNotFoundException)
                {
                }
            }
            ValueFormatter = new LocalizedFormatter(culture);
        }

        private class AccountFiles : IFileHelper
        {
            public AccountFiles(string folder)
            {
                DocumentFilePath = Path.Combine(folder, "documents");
                Directory.CreateDirectory(DocumentFilePath);
                DatabaseFilePath = Path.Combine(folder, "database.db3");
            }

            public string DatabaseFilePath { get; }
            public string DocumentFilePath { get; }
        }
    }
}
