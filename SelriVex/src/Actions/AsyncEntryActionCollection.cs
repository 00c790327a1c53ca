/*
 * Produces an entry's actions for AsyncCollection consumers in at most two batches. Field actions
 * come first, computed synchronously by EntryActionsController. Element actions follow, fetched
 * asynchronously and only for non-local entries. Two flags record which batches have been handed
 * out, so each batch is returned once and every later call returns null.
 */
using SelriVex.Storage;
using SelriVex.Tools.AsyncCollection;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace SelriVex.Actions
{
    public class AsyncEntryActionCollection : AsyncCollection<IEntryAction>
    {
        private readonly EntryActionsController _actionsController;
        private readonly Entry _entry;
        private readonly IEnumerable<IFieldActionProvider> _columns;
        /// <summary>
        /// Set before returning, so a repeated call moves on to the element batch; neither flag is
        /// ever reset.
        /// </summary>
        private bool fieldActionsDone = false;
        private bool elementActionsDone = false;

        public AsyncEntryActionCollection(EntryActionsController actionsController, Entry entry, IEnumerable<IFieldActionProvider> columns)
        {
            _actionsController = actionsController ?? throw new ArgumentNullException(nameof(actionsController));
            _entry = entry ?? throw new ArgumentNullException(nameof(entry));
            _columns = columns ?? throw new ArgumentNullException(nameof(columns));
        }

        public override async Task<IEnumerable<IEntryAction>> NextBatch(CancellationToken? cancelToken = null)
        {
            if (!fieldActionsDone)
            {
                fieldActionsDone = true;
                return _actionsController.GetFieldActions(_entry, _columns);
            }
            // Local entries get no element batch, because GetElementActionsAsync throws for them.
            if (!elementActionsDone && !_entry.IsLocal)
            {
                elementActionsDone = true;
                return await _actionsController.GetElementActionsAsync(_entry);
            }
            return null;
        }
    }
}
