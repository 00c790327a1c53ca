/*
 * Runs the configured SyncSteps one after another and reports combined progress. Start subscribes
 * to each step's events, adds up the step weights and starts ExecuteAsync in the background.
 * ExecuteAsync creates the cancellation source shared by all steps, then prepares and runs each
 * step in turn with the same analysis log. A crucial failure ends the sequence and sets
 * CrutialError. Every progress change from a step is turned into a SyncProgressInfo holding the
 * weighted progress, the total error count and a done flag. The stopwatch measures the run and is
 * written into the analysis log when it is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Control;
using SelriVex.Context;

namespace SelriVex.Synchronisation
{
    public class SynchronisationManager
    {
        public EcmContext Context { get; private set; }
        public delegate void SyncProgressDelegate(SyncProgressInfo progressInfo);

        public event SyncProgressDelegate SyncProgress;

        /// <summary>
        /// Created when ExecuteAsync begins, so Cancel and Canceled depend on Start having been
        /// called first.
        /// </summary>
        public CancellationTokenSource CancellationSource { get; private set; }
        public Task Task { get; private set; }

        /// <summary>
        /// Filled by the caller before Start; the list order is the execution order.
        /// </summary>
        public readonly List<SyncStep> SyncSteps = new List<SyncStep>();

        private SyncStep.TaskLaunchedDelegate TaskLaunched;

        private SyncStep CurrentStep
        {
            set => currentStep = value;
        }
        private SyncStep currentStep;
        public float ProgressWeight { get; private set; }
        public float Progress { get; private set; }
        public bool CrutialError { get; private set; }
        public bool Canceled => CancellationSource.IsCancellationRequested;

        /// <summary>
        /// Each read stamps the elapsed milliseconds into the log before returning it.
        /// </summary>
        public EcmSyncLog AnalyseLog
        {
            get
            {
                analyseLog.syncDuration = (int)analyseWatch.ElapsedMilliseconds;
                return analyseLog;
            }
        }

        private readonly EcmSyncLog analyseLog;
        private readonly Stopwatch analyseWatch = new Stopwatch();



        public SynchronisationManager(EcmContext context, string osVersion, string deviceType, string appVersion, string connectionType)
        {
            this.Context = context;
            // syncTime uses the sortable ISO 8601 format; requests starts empty.
            this.analyseLog = new EcmSyncLog(this.Context) {
                osVersion = osVersion,
                appVersion = appVersion,
                deviceType = deviceType,
                connectionType = connectionType,
                syncTime = DateTime.Now.ToString("s"),
                requests = new List<EcmSyncLogData>()
            };
        }

        /// <summary>
        /// ProgressWeight must be summed before ExecuteAsync, because NotifyProgress divides by it.
        /// </summary>
        public void Start()
        {
            analyseWatch.Start();
            foreach (var s in SyncSteps)
            {
                s.TaskLaunched += OnTaskLaunched;
                s.ProgressChanged += Step_ProgressChanged;
            }

            ProgressWeight = SyncSteps.Sum(s => s.ProgressWeight);
            Progress = 0;
            NotifyProgress();
            // The running task is kept so Cancel can return it and callers can await the end of
            // the sync.
            Task = ExecuteAsync();
        }

        private void Step_ProgressChanged()
        {
            NotifyProgress();
        }

        /// <summary>
        /// Requests cancellation of every running task and returns the sync task, so a caller can
        /// await the shutdown.
        /// </summary>
        public Task Cancel()
        {
            CancellationSource.Cancel();

            return Task;
        }

        public async Task ExecuteAsync()
        {
            CancellationSource = new CancellationTokenSource();
            CrutialError = false;

            try
            {
                foreach (var step in SyncSteps)
                {
                    // Each step is prepared only when its turn comes, so its tasks are created
                    // right before it runs.
                    step.Prepare();
                    CurrentStep = step;
                    // A step only throws crucial failures; cancellation is logged and swallowed
                    // inside the step. After cancellation, the following steps still run but start
                    // no tasks, because SyncStep only dequeues while the token is not cancelled.
                    await step.ExecuteAsync(CancellationSource, analyseLog);

                    NotifyProgress();
                }
            }
            catch (Exception e)
            {
                // A crucial failure skips all remaining steps and is recorded as CrutialError.
                if (!(e is SyncCanceledException))
                {
                    CrutialError = true;
                }
            }

            analyseWatch.Stop();

            // The final notification is the only one with Done set, and it is sent after both
            // success and failure.
            NotifyProgress(true);
        }


        internal void NotifyProgress(bool done = false)
        {
            // Weighted average of step progress. For example, weights 1 and 2 with progress 1 and
            // 0.5 give (1 + 1) / 3 ≈ 0.667.
            Progress = SyncSteps.Sum(s => (s.Progress * s.ProgressWeight)) / ProgressWeight;

            SyncProgress?.Invoke(new SyncProgressInfo()
            {
                CrutialError = CrutialError,
                Errors = SyncSteps.Sum(s => s.Errors),
                Progress = Progress,
                Done = done
            });
        }

        /// <summary>
        /// Forwards a step's launched task to the TaskLaunched delegate field when one is set.
        /// </summary>
        private void OnTaskLaunched(SyncTask task)
        {
            TaskLaunched?.Invoke(task);
        }
    }
}
