/*
 * Supplies the values that rule placeholders resolve to, drawing on three sources. The current
 * user comes from the context configuration, and OS and version come from the constructor. Global
 * and user parameters are looked up by key, and file details come from an optional file. One
 * constructor takes the context from a field data provider. The other takes a context directly and
 * leaves the field references null. When no file is given, the file members return empty or zero
 * values.
 */
using SelriVex.Control;
using SelriVex.Context;
using SelriVex.Storage;
using System;
using System.IO;

namespace SelriVex.Rules
{
    public class BasePlaceholderContext : IPlaceholderContext
    {
        /// <summary>
        /// Is null when the instance is built through the EcmContext constructor, so
        /// FieldReferences then yields null.
        /// </summary>
        protected IFieldDataProvider Fields;
        protected int Iterator;
        protected EcmClientFileInfo File;
        protected EcmContext Context;

        public BasePlaceholderContext(IFieldDataProvider fields, string os = null, string version = null, int iterator = 0, EcmClientFileInfo file = null)
        {
            // The context comes from the provider, so fields must be non-null or this line throws.
            Context = fields.Context;
            Fields = fields;
            Iterator = iterator;
            File = file;
            OS = os;
            Version = version;
        }

        public BasePlaceholderContext(EcmContext context, string os = null, string version = null, int iterator = 0, EcmClientFileInfo file = null)
        {
            Context = context;
            Fields = null;
            Iterator = iterator;
            File = file;
            OS = os;
            Version = version;
        }

        public string UserName => Context.Config.USERNAME;

        public string UserDisplayName => Context.Config.USERDISPLAYNAME;

        public string UserMail => "USER-MAIL@MAIL.ORG";

        public string UserGroups => Context.Config.USERGROUPS;

        public string UserLocale => Context.Config.LOCALE;

        public string UserId => Context.Config.USERID;

        public string TenantRefId => Context.Config.TENANTREFID;

        public string Architecture => "mobile";

        public string OS { get; }

        public string Version { get; }

        /// <summary>
        /// Matches the "key" column against param; a missing entry returns an empty string, which
        /// callers cannot tell apart from a stored empty value.
        /// </summary>
        public string GetGlobalParam(string param)
        {
            var reference = EcmGlobalParam.QuerySingleBy(Context, "key", param);
            if (reference == null)
            {
                return "";
            }
            return reference.value;
        }

        public string GetUserParam(string param)
        {
            var reference = EcmUserParam.QuerySingleBy(Context, "key", param);
            if (reference == null)
            {
                return "";
            }
            return reference.value;
        }

        /// <summary>
        /// These explicit implementations are reachable only through an IPlaceholderContext
        /// reference, not through the class type.
        /// </summary>
        IFieldDataProvider IPlaceholderContext.FieldReferences => Fields;

        int IPlaceholderContext.Iterator => Iterator;

        string IPlaceholderContext.FileName => File != null ? File.name : "";

        string IPlaceholderContext.FileType => File != null ? File.Extension : "";

        /// <summary>
        /// Asks the file system for the timestamp on every access instead of using stored file
        /// metadata.
        /// </summary>
        DateTime? IPlaceholderContext.FileDate => File != null ? System.IO.File.GetLastWriteTime(File.AbsolutePath) : null;

        long IPlaceholderContext.FileSize => File != null ? File.size : 0;

        public Localization.IValueFormatter ValueFormatter => this.Context.ValueFormatter;
    }
}
