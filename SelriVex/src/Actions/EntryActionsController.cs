/*
 * Computes the actions offered for an entry from two sources. Element actions are held on the
 * entry and are requeried from the server when missing. Field actions are built from the entry's
 * current field values. AsyncEntryActionCollection calls GetFieldActions first and then
 * GetElementActionsAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SelriVex.Synchronisation;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.Util;
using SelriVex.DAO;

namespace SelriVex.Actions
{
    public class EntryActionsController
    {
        public async Task<IEnumerable<IEntryAction>> GetElementActionsAsync(Entry entry)
        {
            
            if (entry.IsLocal)
            {
                throw new SyncException("Cannot get actions for local entry.");
            }

            try
            {
                // Requeries only when nothing is cached. Sync and storage failures are logged and
                // swallowed, which leaves ElementActions null so that an empty array is returned.
                if (entry.ElementActions == null)
                {
                    await entry.RequeryAsync(false, false, true);
                }
            }
            catch (SyncException e)
            {
                Log.Error(LOG_CHANNEL.WEBSERVICE, "Could not query actions for entry [" + entry.ElementId + "]", e);
            }
            catch (StorageException e)
            {
                Log.Error(LOG_CHANNEL.WEBSERVICE, "Could not query actions for entry [" + entry.ElementId + "]", e);
            }

            if (entry.ElementActions != null)
            {
                // Where is deferred, so IsAvailable is evaluated again each time the result is
                // enumerated.
                return entry.ElementActions.Where(a => a.IsAvailable());
            }
            return new IEntryAction[0];
        }

        public IEnumerable<FieldAction> GetFieldActions(Entry entry, IEnumerable<IFieldActionProvider> fields)
        {
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            // Keeps fields whose type passes FieldAction.IsValid and whose current value is not
            // null-equivalent. It then wraps each one with that value and a colour from APPCOLOR,
            // with dark grey passed to ToColor.
            return fields.Where(f => FieldAction.IsValid(f.FieldActionType, f.Field.isReadonly))
                .Where(f => !Entry.EqualNullValue(entry[f.Field, false, Entry.FieldChangedFlag.Unknown], DataType.UNKNOWN))
                .Select(f => new FieldAction(f.Field, f.label, f.FieldActionType, entry[f.Field, false, SelriVex.Storage.Entry.FieldChangedFlag.Unknown])
                { Color = entry.Context.Config.APPCOLOR.ToColor(System.Drawing.Color.DarkGray) });
        }
    }
}
