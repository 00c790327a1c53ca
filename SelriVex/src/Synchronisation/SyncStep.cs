/*
 * Runs one phase of a synchronisation as a queue of SyncTask objects, with at most five running at
 * once. Prepare creates one instance of each public nested task type marked with SyncTaskClass and
 * enqueues it. ExecuteAsync then starts queued tasks until the queue is empty and every running
 * task has finished. Running tasks can enqueue child tasks through LaunchTask while this happens.
 * Ordinary task failures only raise Errors. A crucial failure cancels the shared token source,
 * waits for the other tasks and is rethrown to the caller. ProgressChanged fires whenever the task
 * counts move, and Progress is completed tasks over total tasks.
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
    public abstract class SyncStep
    {
        /// <summary>
        /// Raised just before a dequeued task starts running, with that task.
        /// </summary>
        public event TaskLaunchedDelegate TaskLaunched;
        /// <summary>
        /// Raised after a task is enqueued, started or completed, and at the end of ExecuteAsync.
        /// </summary>
        public event NotifyProgressDelegate ProgressChanged;

        /// <summary>
        /// Marks a nested task type for Prepare; its flags are copied onto the created task. By
        /// default a task is not crucial and needs both a token and a device id.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class SyncTaskClass : Attribute
        {
            public bool Crutial;
            public bool RequireToken = true;
            public bool RequireDeviceId = true;

            public SyncTaskClass(bool crutial = false, bool requireToken = true, bool requireDeviceId = true)
            {
                this.Crutial = crutial;
                this.RequireToken = requireToken;
                this.RequireDeviceId = requireDeviceId;
            }
        }

        /// <summary>
        /// Grows with every accepted LaunchTask call, so the denominator of Progress can rise while
        /// the step runs.
        /// </summary>
        public int TotalTasks { get; private set; }

        public int CompletedTasks { get; private set; }

        public int Errors { get; private set; }

        /// <summary>
        /// Tasks waiting to start; children launched by running tasks are added here too.
        /// </summary>
        private readonly Queue<SyncTask> Tasks = new Queue<SyncTask>();

        /// <summary>
        /// The source handed to ExecuteAsync, kept so LaunchTask can drop new tasks after
        /// cancellation. It stays null until ExecuteAsync runs, so tasks enqueued by Prepare are
        /// always accepted.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;


        public EcmContext Context { get; private set; }

        public SyncStep(EcmContext context)
        {
            Context = context;
        }

        public void LaunchTask(SyncTask task)
        {
            // Once cancellation is requested, new tasks are dropped without being counted.
            if (cancellationTokenSource != null)
            {
                if (cancellationTokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
            }
            TotalTasks++;

            // The task inherits this step's context before it can run.
            task.Context = Context;
            Tasks.Enqueue(task);

            ProgressChanged?.Invoke();
        }

        /// <summary>
        /// Called by SyncTask.RunAsync for every failure; only the count is kept.
        /// </summary>
        public void ReportError(Exception e)
        {
            Errors++;
        }

        /// <summary>
        /// The same token source is shared by every task of the step and is cancelled here on a
        /// crucial failure, which also stops later steps that use it.
        /// </summary>
        public async Task ExecuteAsync(CancellationTokenSource cancellationToken, EcmSyncLog ecmSyncLog)
        {
            cancellationTokenSource = cancellationToken;
            var awaitables = new List<Task>();

            try
            {
                while (true)
                {
                    // A task only faults when RunAsync rethrows, meaning a crucial failure or a
                    // cancellation exception. Other failures complete normally and were counted
                    // through ReportError.
                    foreach (var task in awaitables)
                    {
                        if (task.IsFaulted)
                        {
                            // Cancel first so the other running tasks can stop, then wait for them
                            // before the failure goes to the catch below.
                            cancellationToken.Cancel();
                            await Task.WhenAll(awaitables);
                            throw task.Exception.InnerException;
                        }
                    }

                    // With five tasks running, wait for one to finish before starting another.
                    // This limit is the step's concurrency cap.
                    if (awaitables.Count >= 5)
                    {
                        var task = await Task.WhenAny(awaitables);
                        // A faulted task stays in the list so the check at the top of the loop
                        // handles it.
                        if (task.IsFaulted)
                        {
                            continue;
                        }
                        awaitables.Remove(task);
                        CompletedTasks++;
                        ProgressChanged?.Invoke();
                    }
                    else if (Tasks.Count > 0 && !cancellationToken.IsCancellationRequested)
                    {
                        // Tasks are started in the order they were enqueued.
                        var task = Tasks.Dequeue();

                        //Diese Funktion ist dafür gedacht, redundanten Task Code zu überspringen. Falls nur ein Versuch schief gelaufen ist.
                        if (await task.IsRequiredAsync())
                        {
                            TaskLaunched?.Invoke(task);
                            // Starting the task does not wait for it; the returned task is tracked
                            // in awaitables.
                            awaitables.Add(task.RunAsync(cancellationTokenSource.Token, this, ecmSyncLog));
                            ProgressChanged?.Invoke();
                        }
                    }
                    else
                    {
                        // The queue is empty or cancellation was requested. The loop ends only
                        // when every tracked task has finished. Otherwise it polls every 30 ms,
                        // because running tasks may still enqueue children.
                        if (awaitables.TrueForAll(a => a.IsCompleted || a.IsCanceled || a.IsFaulted))
                        {
                            break;
                        }

                        await Task.Delay(30);
                    }
                }

                await Task.WhenAll(awaitables);

                // Finished tasks below the cap of five are never counted one by one, so the count
                // is set to the total here. Progress then reaches 1 even for skipped tasks.
                Success = (Errors == 0);
                CompletedTasks = TotalTasks;
                ProgressChanged?.Invoke();
            }
            catch (Exception ex)
            {
                // SyncCanceledException is itself a CrutialSyncException, so it must be tested
                // first. That way a cancellation is only logged and not rethrown.
                if (ex is SyncCanceledException)
                {
                    Log.Warn(LOG_CHANNEL.SYNC, "Sync was canceled.", ex);
                }
                else if (ex is CrutialSyncException crutialException)
                {
                    Log.Error(LOG_CHANNEL.SYNC, "Sync failed with CrutialSyncException", ex);
                    // Crucial failures leave the step and reach
                    // SynchronisationManager.ExecuteAsync, which stops running further steps.
                    throw crutialException;
                }
                else
                {
                    Log.Error(LOG_CHANNEL.SYNC, "Sync failed unexpectedly", ex);
                }

                Success = false;
                ProgressChanged?.Invoke();
            }
        }

        private bool Success { set; get; } = false;

        public virtual float ProgressWeight => 1;

        /// <summary>
        /// Completed over total tasks, or 0 when nothing was launched. For example, 3 of 8 tasks
        /// gives 0.375.
        /// </summary>
        public virtual float Progress => (TotalTasks != 0 ? (float)CompletedTasks / TotalTasks : 0);

        /// <summary>
        /// GetNestedTypes without flags returns only public nested types. Each marked type needs a
        /// parameterless constructor and must derive from SyncTask. If creation or the cast fails,
        /// the type is logged and skipped.
        /// </summary>
        public void Prepare()
        {
            foreach (var type in GetType().GetNestedTypes())
            {
                var taskInfoAttr = (SyncTaskClass) Attribute.GetCustomAttribute(type, typeof(SyncTaskClass));

                if (taskInfoAttr != null)
                {
                    try
                    {
                        var task = (SyncTask) Activator.CreateInstance(type);

                        task.IsCrutial = taskInfoAttr.Crutial;
                        task.RequireToken = taskInfoAttr.RequireToken;
                        task.RequireDeviceId = taskInfoAttr.RequireDeviceId;

                        LaunchTask(task);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(LOG_CHANNEL.CORE, "Could not init SyncTask Type", ex, type);
                    }
                    
                }
            }
        }

        public delegate void NotifyProgressDelegate();
        public delegate void TaskLaunchedDelegate(SyncTask task);
    }
}
