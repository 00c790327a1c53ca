/*
 * Runs a unit of work synchronously on the caller's thread and reports its progress to attached
 * listeners. A scheduler first attaches at least one ITaskProgressListener, then calls Run. Run
 * links the caller's token with the task's own cancellation source and blocks on the subclass's
 * ExecuteAsync. The outcome, either a result or an exception, is published through Task, so
 * callers read it there rather than from Run. Subclasses report through the protected
 * UpdateProgress, UpdateMaxProgress, Warn, Error and RequestChildTask helpers, which pass each
 * call to every listener; once Cancel or Dispose clears the listeners, these helpers do nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex.Tools.Background
{
    public abstract class BackgroundTask<TResult> : IBackgroundTask, IDisposable
    {
        private bool disposed = false;
        private DateTime? startTime = null;

        private string Name { set; get; }
        private int Progress { set; get; }
        public int MaxProgress { get; private set; }

        private List<ITaskProgressListener> progressListeners;

        /// <summary>
        /// Completed by Run; calling Run a second time makes the set calls throw
        /// InvalidOperationException, since a TaskCompletionSource completes only once.
        /// </summary>
        private TaskCompletionSource<TResult> taskCompletionSource;
        public Task<TResult> Task => taskCompletionSource.Task;

        private CancellationTokenSource cancellationTokenSource;

        public BackgroundTask(string name)
        {
            Name = name;
            progressListeners = new List<ITaskProgressListener>();

            taskCompletionSource = new TaskCompletionSource<TResult>();
            cancellationTokenSource = new CancellationTokenSource();
        }

        public virtual void Attach(ITaskProgressListener progressListener)
        {
            progressListeners.Add(progressListener);
        }

        public void Run(CancellationToken cancellationToken)
        {
            // Run requires a listener, and Cancel and Dispose clear the list, so running after
            // either of them throws here.
            if (!progressListeners.Any())
            {
                throw new PrinozaException("Cannot run BackgroundTask: not attached");
            }

            // ExecuteAsync is stopped either by the worker's token or by this task's own Cancel,
            // both reaching it through the linked token.
            using (var source = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationTokenSource.Token))
            {
                startTime = DateTime.Now;
                UpdateProgress(0);

                try
                {
                    // Blocking on Result wraps any failure of ExecuteAsync in an
                    // AggregateException, and that wrapper is what the catch below stores on Task.
                    var result = ExecuteAsync(source.Token).Result;
                    // Listeners hear Completed before Task completes, on both the success and the
                    // failure path.
                    progressListeners.ForEach(p => p.Completed());
                    taskCompletionSource.SetResult(result);
                    UpdateProgress(MaxProgress);
                }
                catch (Exception e)
                {
                    progressListeners.ForEach(p => p.Completed());
                    taskCompletionSource.SetException(e);
                }
            }
        }

        public void Cancel()
        {
            if (disposed)
            {
                return;
            }

            // Clearing the listeners also silences any further progress and message calls from an
            // ExecuteAsync that is still running.
            cancellationTokenSource.Cancel();
            progressListeners.Clear();
        }

        protected void UpdateProgress(int progress)
        {
            Progress = progress;
            progressListeners.ForEach(p => p.UpdateProgress(progress));
        }

        protected void UpdateMaxProgress(int maxProgress)
        {
            MaxProgress = maxProgress;
            progressListeners.ForEach(p => p.UpdateMaxProgress(maxProgress));
        }

        protected void Error(string message, Exception exception = null)
        {
            progressListeners.ForEach(p => p.Error(message, exception));
        }

        protected void Warn(string message)
        {
            progressListeners.ForEach(p => p.Warn(message));
        }

        protected void RequestChildTask(IBackgroundTask task)
        {
            progressListeners.ForEach(p => p.RequestChildTask(task));
        }

        /// <summary>
        /// Cancels first so a running task sees its token fire before the source is disposed; the
        /// disposed flag turns repeated Dispose calls, and any later Cancel, into no-ops.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            Cancel();

            cancellationTokenSource.Dispose();
            disposed = true;
        }

        protected abstract Task<TResult> ExecuteAsync(CancellationToken cancellationToken);
    }
}
