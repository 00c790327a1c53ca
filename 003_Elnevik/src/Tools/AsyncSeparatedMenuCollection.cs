using Elnevik.UI.PopupMenu;
using SelriVex.Tools.AsyncCollection;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elnevik.Tools
{
    /// <summary>
    /// Wraps a menu source and puts one separator after the first non-empty batch.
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
            var batch = await _source.NextBatch(cancelToken).ConfigureAwait(false);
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
