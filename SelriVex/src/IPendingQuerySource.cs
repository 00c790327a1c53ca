/*
 * Offers cancellable asynchronous counting and paged querying of storage entries under a filter
 * group, with a sort order and an offset and count selecting the page.
 */
using SelriVex.Context;
using SelriVex.Control;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex
{
    public interface IPendingQuerySource
    {
        EcmContext Context { get; }
        Task<long> Count(EcmClientFilterGroup filterGroup, CancellationToken? token = null);
        Task<List<Storage.Entry>> Query(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count, CancellationToken? token = null);
    }
}
