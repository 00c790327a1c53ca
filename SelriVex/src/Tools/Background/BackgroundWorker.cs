/*
 * Runs queued background tasks one at a time inside a single long-lived thread pool task started
 * by the constructor. Schedule attaches a listener that sends child-task requests back into the
 * same queue, enqueues the task and wakes the loop through resetEvent. The loop holds
 * idleLockSemaphore for a whole batch, so LockIdleAsync waits until the current batch ends and
 * then keeps the worker from starting another batch until ReleaseIdle is called. Each task runs
 * with the worker's token and is disposed right after it finishes, whether it succeeded or threw.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace SelriVex.Tools.Background
{
    public sealed class BackgroundWorker : IDisposable
    {
        private readonly ManualResetEventSlim resetEvent = new ManualResetEventSlim();
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly SemaphoreSlim idleLockSemaphore = new SemaphoreSlim(1, 1);

        public bool IsBusy { get; private set; }
        private Task WorkTask { get; set; }

        private ConcurrentQueue<IBackgroundTask> TaskQueue { get; }

        public BackgroundWorker()
        {
            TaskQueue = new ConcurrentQueue<IBackgroundTask>();
            WorkTask = Task.Run(() => { Work(cancellationTokenSource.Token); });
        }

        public void Schedule(IBackgroundTask task)
        {
            // Attach must come before Enqueue, because BackgroundTask.Run throws when no listener
            // is attached.
            task.Attach(new ProgressListener(this, task));
            TaskQueue.Enqueue(task);
            resetEvent.Set();
        }

        /// <summary>
        /// Completes only when the worker is between batches; the caller then owns the semaphore
        /// and must call ReleaseIdle, or the loop stays blocked at its Wait.
        /// </summary>
        public async Task LockIdleAsync(CancellationToken? cancelToken = null)
        {
            if (cancelToken == null)
            {
                await idleLockSemaphore.WaitAsync();

            }
            else
            {
                await idleLockSemaphore.WaitAsync(cancelToken.Value);
            }
        }

        /// <summary>
        /// Ends the hold taken by LockIdleAsync, so the worker runs its queue again.
        /// </summary>
        public void ReleaseIdle()
        {
            idleLockSemaphore.Release();
        }

        private void Work(object tokenObject)
        {
            var token = (CancellationToken) tokenObject;
            while (!token.IsCancellationRequested)
            {
                // Blocks while a LockIdleAsync caller holds the semaphore, and then holds it
                // itself until the queue is empty.
                idleLockSemaphore.Wait();
                try
                {
                    IsBusy = true;

                    do
                    {
                        // An empty queue ends the batch; children that a running task requested
                        // were enqueued in the meantime and are picked up by later passes of this
                        // loop.
                        if (!TaskQueue.TryDequeue(out IBackgroundTask task))
                        {
                            break;
                        }

                        try
                        {
                            // Exceptions from Run are swallowed here so that one task cannot stop
                            // the queue; results and failures of BackgroundTask subclasses are
                            // read from their Task.
                            task.Run(token);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            task.Dispose();
                        }
                        // Clearing the event after each task means the Wait in finally blocks
                        // until Schedule is called again after the last reset.
                        resetEvent.Reset();
                    } while (!token.IsCancellationRequested);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    IsBusy = false;
                    idleLockSemaphore.Release();
                    // The semaphore is released before this wait, so LockIdleAsync callers can
                    // acquire it while the worker sleeps until the next Schedule.
                    resetEvent.Wait();
                    Task.Delay(250);
                }
            }
        }

        public void Dispose()
        {
            resetEvent.Dispose();
        }

        private class ProgressListener : ITaskProgressListener
        {
            private readonly BackgroundWorker worker;
            private readonly IBackgroundTask sender;

            public ProgressListener(BackgroundWorker worker, IBackgroundTask sender)
            {
                this.worker = worker;
                this.sender = sender;
            }

            public void Warn(string message)
            {
            }

            public void Error(string message, Exception exception = null)
            {
            }

            public void UpdateMaxProgress(int maxProgress)
            {
            }

            public void UpdateProgress(int progress)
            {
            }

            /// <summary>
            /// The only listener callback here that does anything: child tasks join the same queue
            /// and run after the current task and after anything already queued ahead of them.
            /// </summary>
            public void RequestChildTask(IBackgroundTask child)
            {
                worker.Schedule(child);
            }

            public void Completed()
            {
            }
        }
    }
}
