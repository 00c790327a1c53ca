using Elnevik.UI.PopupMenu;
using SelriVex.Tools.AsyncCollection;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elnevik.Tools
{
    /// <summary>
    /// Wraps a menu source and puts one separator after the first non-empty batch. A source that
    /// fails (e.g. element actions asked from the server while offline) ends the menu with what
    /// it has, so the menu stops loading instead of spinning on.
    /// </summary>
    public class AsyncSeparatedMenuCollection : AsyncCollection<IMenuItem>
    {
        readonly AsyncCollection<IMenuItem> _source;
        bool firstDone = false;
        public AsyncSeparatedMenuCollection(AsyncCollection<IMenuItem> source) : base()
        {
            _source = source;
        }
        public override async Task<IEnumerable<IMenuItem>> NextBatch(CancellationToken? cancelToken = null)
        {
            IEnumerable<IMenuItem> batch;
            try
            {
                batch = await _source.NextBatch(cancelToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Warn(LOG_CHANNEL.UI, "Menu items could not be loaded.", ex);
                return null;
            }
            // Null, empty and later batches pass through, so an empty first batch does not use up
            // the separator.
            if (firstDone || batch == null || !batch.Any()) {
                return batch;
            }
            firstDone = true;
            return batch.Append(new MenuSeparator());
        }
    }
}
