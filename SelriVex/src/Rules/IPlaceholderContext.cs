/*
 * Supplies the values a placeholder can draw on. These are a value formatter, field data, an
 * iterator count, metadata of the current file, and details of the user, tenant and platform. It
 * also looks up user and global parameters by name.
 */
using System;
using SelriVex.Localization;
using SelriVex.Storage;

namespace SelriVex.Rules {
    public interface IPlaceholderContext {
        IValueFormatter ValueFormatter { get; }
        IFieldDataProvider FieldReferences { get; }
        int Iterator { get; }
        string FileName { get; }
        string FileType { get; }
        /// <summary>
        /// FileDate is nullable, unlike the other file metadata members.
        /// </summary>
        DateTime? FileDate { get; }
        long FileSize { get; }
        string UserId { get; }
        string UserName { get; }
        string UserDisplayName { get; }
        string UserMail { get; }
        string UserGroups { get; }
        string UserLocale { get; }
        string TenantRefId { get; }
        string Architecture { get; }
        string OS { get; }
        string Version { get; }

        string GetUserParam(string param);
        string GetGlobalParam(string param);
    }
}
