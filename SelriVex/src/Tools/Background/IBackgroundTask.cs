/*
 * Disposable background work that accepts a progress listener through Attach and runs under a
 * cancellation token.
 */
using System;
using System.Threading;

namespace SelriVex.Tools.Background {
    public interface IBackgroundTask : IDisposable {

        void Attach(ITaskProgressListener progressListener);

        void Run(CancellationToken cancellationToken);
    }
}
