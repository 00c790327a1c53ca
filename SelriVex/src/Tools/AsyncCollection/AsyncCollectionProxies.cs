/*
 * Lazy, batch-based combinators over AsyncCollection, where NextBatch returning null marks the end
 * of the collection. AsyncSelect projects every batch, AsyncAppend reads one collection to its end
 * and then the other, and ToAsyncCollection wraps an ordinary sequence as a single batch. The
 * extension methods only build these proxies; no batch is fetched until NextBatch is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex.Tools.AsyncCollection
{
    public class AsyncCollectionAppendProxy<TSource> : AsyncCollection<TSource>
    {
        private readonly AsyncCollection<TSource> _first;
        private readonly AsyncCollection<TSource> _next;

        public AsyncCollectionAppendProxy(AsyncCollection<TSource> first, AsyncCollection<TSource> next)
        {
            _first = first;
            _next = next;
        }

        /// <summary>
        /// Once the first collection has returned null, it is never asked again.
        /// </summary>
        private bool firstDone = false;

        public async override Task<IEnumerable<TSource>> NextBatch(CancellationToken? cancelToken = null)
        {
            if (!firstDone)
            {
                var batch = await _first.NextBatch(cancelToken);

                if (batch != null)
                {
                    return batch;
                }
                // The null batch from the first collection is not returned. The same call goes on
                // to the second, so the caller gets no gap between the two.
                firstDone = true;
            }

            return await _next.NextBatch(cancelToken);
        }
    }

    public class AsyncCollectionEnumerableProxy<TSource> : AsyncCollection<TSource>
    {
        private readonly IEnumerable<TSource> _enumerable;

        public AsyncCollectionEnumerableProxy(IEnumerable<TSource> enumerable)
        {
            _enumerable = enumerable;
        }

        /// <summary>
        /// Makes the wrapper yield exactly one batch: the whole sequence, then null on every later
        /// call.
        /// </summary>
        private bool done = false;

        /// <summary>
        /// No await is used, so the method completes synchronously.
        /// </summary>
        public async override Task<IEnumerable<TSource>> NextBatch(CancellationToken? cancelToken = null)
        {
            if (done)
            {
                return null;
            }
            done = true;
            return _enumerable;
        }
    }

    public class AsyncCollectionProxy<TSource, TTarget> : AsyncCollection<TTarget>
    {
        private readonly AsyncCollection<TSource> _source;
        private readonly Func<TSource, TTarget> _conversionDelegate;

        public AsyncCollectionProxy(AsyncCollection<TSource> source, Func<TSource, TTarget> conversionDelegate)
        {
            _source = source;
            _conversionDelegate = conversionDelegate;
        }

        public async override Task<IEnumerable<TTarget>> NextBatch(CancellationToken? cancelToken = null)
        {
            var batch = await _source.NextBatch(cancelToken);

            if (batch == null)
                return null;

            // Select is deferred, so the conversion runs when the batch is enumerated, and again
            // on every further enumeration.
            return batch.Select(_conversionDelegate);
        }
    }

    public static class Extensions
    {
        public static AsyncCollection<TTarget> AsyncSelect<TSource, TTarget>(this AsyncCollection<TSource> self, Func<TSource, TTarget> conversionDelegate)
        {
            return new AsyncCollectionProxy<TSource, TTarget>(self, conversionDelegate);
        }

        public static AsyncCollection<TSource> AsyncAppend<TSource>(this AsyncCollection<TSource> self, AsyncCollection<TSource> next)
        {
            return new AsyncCollectionAppendProxy<TSource>(self, next);
        }

        public static AsyncCollection<TSource> ToAsyncCollection<TSource>(this IEnumerable<TSource> self)
        {
            return new AsyncCollectionEnumerableProxy<TSource>(self);
        }
    }
}
