using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Synchronisation;
using SelriVex.Tools.Background;
using SelriVex.Tools.Background.Tasks;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Elnevik.Synchronisation
{
    /// <summary>
    /// Downloads the data of every index definition that allows sync (IndexDiffBackgroundTask,
    /// then IndexSyncBackgroundTask) and afterwards the files the data refers to
    /// (FileSyncBackgroundTask). Runs after SyncStepDefinitions, which creates the storage tables.
    /// </summary>
    public class SyncStepData : SyncStep
    {
        public SyncStepData(EcmContext context) : base(context)
        {
        }

        /// <summary>
        /// The data is the largest part of a sync.
        /// </summary>
        public override float ProgressWeight => 2f;

        /// <summary>
        /// One task syncs the definitions one after the other: each IndexSyncBackgroundTask holds
        /// a transaction on the shared connection, and a failing task running beside it would roll
        /// that transaction back (SyncTask.RunAsync cancels whatever transaction is open). The
        /// files are downloaded by tasks of their own once no transaction is open any more.
        /// </summary>
        [SyncTaskClass(false, true, true)]
        public class SyncTaskDatasets : SyncTask
        {
            public override string Name => Translator.Dic.Datasets;
            public override string Description => Translator.Dic.RequestDatasets;
            public override string Icon => "fa-database";

            protected override Task<bool> CheckIsRequired()
            {
                return Task.FromResult(EcmIndexDefinition.QueryAll(Context).Any(d => d.allowSync));
            }

            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                List<EcmIndexDefinition> definitions = EcmIndexDefinition.QueryAll(Context).Where(d => d.allowSync).ToList();
                var fileDownloads = new List<IBackgroundTask>();

                for (int i = 0; i < definitions.Count; i++)
                {
                    CheckCanceled();
                    EcmIndexDefinition definition = definitions[i];
                    ecmSyncLog.InvokeTaskInfoText(Translator.Dic.LoadingDatasets + ": " + definition.name, 50 + 45 * i / definitions.Count);

                    var stopWatch = Stopwatch.StartNew();
                    var listener = new Listener();
                    // One entry of the sync log per definition, for the check and the download.
                    lock (ecmSyncLog) ecmSyncLog.requestCount++;
                    try
                    {
                        // A definition never synced has no cursor and needs all its data; one
                        // marked NeedSync is fetched anyway. Servers before 3.4.0 cannot tell
                        // about changes (CheckForChangesAsync answers false for them), so there
                        // the changes since the cursor are always fetched.
                        bool changes = !definition.HasSync || definition.NeedSync || !Context.CheckCompatible(3, 4, 0);
                        if (!changes)
                        {
                            changes = await RunAsync<bool>(new IndexDiffBackgroundTask(definition), new Listener(), CancellationToken).ConfigureAwait(false);
                        }

                        int elements = 0;
                        if (changes)
                        {
                            // The table normally exists already (SyncStepDefinitions); created here
                            // too for definitions stored some other way.
                            definition.ToStorageTable().Create();
                            await RunAsync<bool>(new IndexSyncBackgroundTask(definition), listener, CancellationToken).ConfigureAwait(false);
                            elements = Math.Max(listener.MaxProgress, 0);
                        }
                        stopWatch.Stop();

                        // IndexSyncBackgroundTask reports its failures to the listener instead of
                        // throwing; they count as an error of this definition, whose files are
                        // then not fetched (their rows went with the rolled back transaction).
                        if (listener.Errors.Count > 0) throw new SyncException(string.Join("; ", listener.Errors));
                        fileDownloads.AddRange(listener.ChildTasks);

                        string warnings = string.Join("; ", listener.Warnings);
                        lock (ecmSyncLog)
                        {
                            if (string.IsNullOrEmpty(warnings)) ecmSyncLog.successCount++;
                            else ecmSyncLog.warnCount++;
                            ecmSyncLog.elementsTotal += elements;
                            ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                            { operationName = Name + ": " + definition.name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = (int)stopWatch.ElapsedMilliseconds, success = true, errorMessage = warnings, elementCount = elements });
                        }
                    }
                    catch (SyncCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // One definition failing does not stop the others; the step counts it as
                        // an error.
                        stopWatch.Stop();
                        Log.Error(LOG_CHANNEL.SYNC, "Could not sync the data of " + definition.name, ex);
                        lock (ecmSyncLog)
                        {
                            ecmSyncLog.errorCount++;
                            ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                            { operationName = Name + ": " + definition.name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = ex.Message + ";", elementCount = 0 });
                        }
                        ParentStep.ReportError(ex);
                    }

                    Progress = (double)(i + 1) / definitions.Count;
                }

                foreach (IBackgroundTask download in fileDownloads)
                {
                    LaunchTask(new SyncTaskFile(download));
                }
            }
        }

        /// <summary>
        /// Downloads one file of the data (a FileSyncBackgroundTask requested by
        /// IndexSyncBackgroundTask). Launched by SyncTaskDatasets, so it has no SyncTaskClass.
        /// </summary>
        public class SyncTaskFile : SyncTask
        {
            private readonly IBackgroundTask download;

            public SyncTaskFile(IBackgroundTask download)
            {
                this.download = download;
            }

            public override string Name => Translator.Dic.Download;
            public override string Description => Translator.Dic.DownloadFiles;
            public override string Icon => "fa-file-download";

            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                var stopWatch = Stopwatch.StartNew();
                try
                {
                    lock (ecmSyncLog) ecmSyncLog.requestCount++;
                    await RunAsync<bool>(download, new Listener(), CancellationToken).ConfigureAwait(false);
                    stopWatch.Stop();
                    lock (ecmSyncLog)
                    {
                        ecmSyncLog.successCount++;
                        ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                        { operationName = "GetFileData", duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = (int)stopWatch.ElapsedMilliseconds, success = true, errorMessage = string.Empty, elementCount = 1 });
                    }
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    lock (ecmSyncLog)
                    {
                        ecmSyncLog.errorCount++;
                        ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                        { operationName = "GetFileData", duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = ex.Message + ";", elementCount = 0 });
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs a background task off the calling thread (BackgroundTask.Run blocks until it is
        /// done) and returns its result; its exception is thrown as it is, not wrapped.
        /// </summary>
        private static async Task<T> RunAsync<T>(IBackgroundTask task, Listener listener, CancellationToken cancellationToken)
        {
            try
            {
                task.Attach(listener);
                await Task.Run(() => task.Run(cancellationToken)).ConfigureAwait(false);
                if (task is BackgroundTask<T> typed)
                {
                    try
                    {
                        return await typed.Task.ConfigureAwait(false);
                    }
                    catch (AggregateException ae) when (ae.InnerExceptions.Count == 1)
                    {
                        // BackgroundTask.Run waits with .Result, which wraps the exception.
                        ExceptionDispatchInfo.Capture(ae.InnerException).Throw();
                    }
                }
                return default;
            }
            finally
            {
                task.Dispose();
            }
        }

        /// <summary>
        /// Collects what a background task reports: warnings, errors, its element count (the
        /// maximum progress) and the child tasks it asks for.
        /// </summary>
        private class Listener : ITaskProgressListener
        {
            public readonly List<string> Warnings = new List<string>();
            public readonly List<string> Errors = new List<string>();
            public readonly List<IBackgroundTask> ChildTasks = new List<IBackgroundTask>();
            public int MaxProgress { get; private set; } = -1;

            public void Warn(string message)
            {
                lock (Warnings) Warnings.Add(message);
                Log.Warn(LOG_CHANNEL.SYNC, message);
            }

            public void Error(string message, Exception exception = null)
            {
                lock (Errors) Errors.Add(exception == null ? message : message + " " + exception.Message);
                Log.Error(LOG_CHANNEL.SYNC, message, exception);
            }

            public void UpdateMaxProgress(int maxProgress)
            {
                MaxProgress = maxProgress;
            }

            public void UpdateProgress(int progress)
            {
            }

            public void RequestChildTask(IBackgroundTask child)
            {
                lock (ChildTasks) ChildTasks.Add(child);
            }

            public void Completed()
            {
            }
        }
    }
}
