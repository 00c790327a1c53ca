/*
 * Runs several background tasks in order, on the current thread, as a single queue entry. The
 * children share the chain's token and listeners, and the chain reports true once all of them have
 * run.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex.Tools.Background.Tasks
{
    public class ChainedBackgroundTask : BackgroundTask<bool>
    {
        private IBackgroundTask[] Tasks { get; }

        public ChainedBackgroundTask(string name, params IBackgroundTask[] tasks) : base(name)
        {
            Tasks = tasks;
        }

        protected override Task<bool> ExecuteAsync(CancellationToken cancellationToken)
        {
            foreach (IBackgroundTask task in Tasks)
            {
                // Cancellation is checked only between children; the OperationCanceledException
                // thrown here becomes the chain's failed Task.
                cancellationToken.ThrowIfCancellationRequested();
                task.Run(cancellationToken);
            }

            return System.Threading.Tasks.Task.FromResult(true);
        }

        public override void Attach(ITaskProgressListener progressListener)
        {
            base.Attach(progressListener);
            // Children receive the same listener, so their own Run passes its attach check.
            Tasks.ForEach(t => t.Attach(progressListener));
        }
    }
}
