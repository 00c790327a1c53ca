/*
 * Base class for one unit of synchronisation work that runs inside a SyncStep. RunAsync checks
 * that a token and a device id exist when the task requires them, then runs the subclass's
 * ExecuteTask. Progress ends at 1 on success and at -1 on failure. Every failure rolls back an
 * open database transaction and is reported to the parent step. Only crucial failures are
 * rethrown, as CrutialSyncException, which makes the step cancel its other tasks. While running, a
 * task can enqueue child tasks into its step and can check the shared cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Tools.Logger;

namespace SelriVex.Synchronisation
{
    public abstract class SyncTask
    {
        public delegate void ProgressUpdateDelegate(double progress);
        public event ProgressUpdateDelegate ProgressUpdate;

        /// <summary>
        /// Name, Description and Icon are supplied by each concrete task.
        /// </summary>
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract string Icon { get; }
        public bool RequireToken { get; set; } = true;
        public bool RequireDeviceId { get; set; } = true;

        /// <summary>
        /// Receives the sync log passed down from the step.
        /// </summary>
        protected abstract Task ExecuteTask(EcmSyncLog ecmSyncLog);
        // Gibt's hier Aufgaben, die auf jeden Fall erledigt werden müssen?
        protected virtual Task<bool> CheckIsRequired()
        {
            return Task.FromResult(true);
        }

        public EcmContext Context { get; set; }
        public bool IsCrutial { get; set; }
        public bool IsTemporary { set; get; } = false;
        /// <summary>
        /// Set only by RunAsync, so LaunchTask can only be used once the task is running.
        /// </summary>
        public SyncStep ParentStep { private set; get; }
        public SyncTask ParentTask { set; get; }
        public Exception Exception { get; private set; }
        private bool IsDone { set; get; } = false;

        private double _progress = 0;
        /// <summary>
        /// Every assignment raises ProgressUpdate with the new value, including the 0, 1 and -1 set
        /// by RunAsync.
        /// </summary>
        public double Progress
        {
            get => _progress;
            protected set {
                _progress = value;
                this.ProgressUpdate?.Invoke(value);
            }
        }
        /// <summary>
        /// The step's shared token, used by PeakCanceled and CheckCanceled.
        /// </summary>
        public CancellationToken CancellationToken { private set; get; }

        public async Task RunAsync(CancellationToken cancellationToken, SyncStep parentStep, EcmSyncLog ecmSyncLog)
        {
            ParentStep = parentStep;
            CancellationToken = cancellationToken;

            try
            {
                Progress = 0;

                // These precondition failures are ordinary SyncExceptions. They stop the whole
                // step only when the task is marked crucial.
                if (RequireToken && !Context.TokenExists)
                {
                    throw new SyncException("No Instance of EcmAccessToken exists!");
                }

                if (RequireDeviceId)
                {
                    if (Context.Config.UUID.Length == 0) {
                        throw new SyncException("No UUID registered!");
                    }
                }

                await ExecuteTask(ecmSyncLog);

                IsDone = true;
                Progress = 1;
            }
            catch (Exception ex)
            {
                Exception = ex;
                
                // Rolling back keeps a half-finished task from leaving a transaction open for the
                // tasks that follow.
                if (Context.Database.IsInTransaction)
                {
                    Context.Database.CancelTransaction();
                }

                parentStep.ReportError(ex);

                IsDone = true;
                Progress = -1;

                // SyncExceptions are expected failures and are not logged here; anything else is
                // logged as unexpected.
                if (!(ex is SyncException))
                {
                    Log.Error(LOG_CHANNEL.SYNC, "Task execution failed with unexpected Exception", ex);
                }

                // Crucial exceptions, including SyncCanceledException, pass through unchanged so
                // the step sees them.
                if (ex is CrutialSyncException)
                {
                    throw ex;
                }

                // Falls der SyncTask als Crutial (relevant für die Synchronisation) markiert ist und dabei einen Fehler wirft muss dieser noch behandelt werden.
                // Hier wird der Fehler mitgeteilt um die Synchronisation auf jeden Fall abzubrechen.
                if (IsCrutial)
                {
                    if (ex is SyncException syncException)
                    {
                        throw syncException.ToCrutialSyncException();
                    }

                    throw new CrutialSyncException("Sync failed.", ex);
                }
            }
        }

        /// <summary>
        /// Called by SyncStep before starting the task; returns the subclass's CheckIsRequired
        /// result.
        /// </summary>
        public Task<bool> IsRequiredAsync()
        {
            return CheckIsRequired();
        }

        /// <summary>
        /// The child records this task as its parent and is enqueued in the same step. It is
        /// subject to that step's cancellation check and concurrency limit.
        /// </summary>
        protected void LaunchTask(SyncTask task)
        {
            task.ParentTask = this;

            ParentStep.LaunchTask(task);
        }

        protected void LaunchTasks(IEnumerable<SyncTask> tasks)
        {
            foreach (var t in tasks)
            {
                LaunchTask(t);
            }
        }

        protected bool PeakCanceled()
        {
            return CancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// Because SyncCanceledException is crucial, throwing it from ExecuteTask faults the task
        /// and stops the whole step.
        /// </summary>
        protected void CheckCanceled()
        {
            if (PeakCanceled())
            {
                throw new SyncCanceledException();
            }
        }
    }
}
