using SelriVex.Context;
using SelriVex.Control;
using System;
using System.Text;
using Translator;

namespace Elnevik.Tools
{
    /// <summary>
    /// Readable information about the app and an account, for the information dialog.
    /// </summary>
    public static class AppInformation
    {
        /// <summary>
        /// App version, language and the account's connection (server, user, device registration).
        /// </summary>
        public static string GetHRInformation(EcmContext context)
        {
            var config = context.Config;
            var sb = new StringBuilder();
            sb.Append(Dic.Version).Append(": ").Append(App.HR_VERSION);
            sb.Append('\n').Append(Dic.Language).Append(": ").Append(Dic.CurrentLanguage);
            sb.Append('\n').Append(Dic.Connection).Append(": ").Append(config.SERVERNAME);
            sb.Append('\n').Append(Dic.WebServiceUrl).Append(": ").Append(config.URL);
            sb.Append('\n').Append(Dic.Username).Append(": ").Append(config.LOGIN);
            sb.Append('\n').Append("Server: ").Append(config.SERVER_VERSION);
            if (config.TENANT != -1)
            {
                sb.Append('\n').Append("Tenant: ").Append(config.TENANT);
            }
            sb.Append('\n').Append("UUID: ").Append(config.UUID);
            sb.Append('\n').Append("Format: ").Append(config.FORMATTYPE);
            return sb.ToString();
        }

        /// <summary>
        /// One line per index definition of the account: name, server id and the number of
        /// entries stored on the device.
        /// </summary>
        public static string GetIndexDefinitionsInformation(EcmContext context)
        {
            var sb = new StringBuilder();
            foreach (EcmIndexDefinition definition in EcmIndexDefinition.QueryAll(context, "name ASC"))
            {
                if (sb.Length > 0) sb.Append('\n');
                sb.Append(definition.name).Append(" [").Append(definition.remoteId).Append("]: ");
                try
                {
                    sb.Append(definition.ToStorageTable().Count());
                }
                catch (Exception)
                {
                    // the table is not created before the first data sync
                    sb.Append('-');
                }
            }
            return sb.ToString();
        }
    }
}
