/*
 * Makes sync wait until pending background uploads have finished, as a step that weighs 0.01 of
 * overall progress. The nested task runs only when local entries are stored and the background
 * worker reports itself busy. ExecuteTask shows the entry count, waits on the worker's idle lock,
 * releases it, and logs one entry with the time spent waiting.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Synchronisation;
using SelriVex.WebService;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.Synchronisation
{
    public class SyncStepWait : SyncStep
    {
        public SyncStepWait(EcmContext context) : base(context)
        {
        }

        public override float ProgressWeight { get { return 0.01f; } }

        [SyncTaskClass(true, false, false)]
        public class SyncTaskBackgroundTasks : SyncTask
        {
            public override string Name { get { return Translator.Dic.UploadLocalEntries; } }
            public override string Description { get { return Translator.Dic.PendingTasks; } }
            public override string Icon { get { return "fa-tasks"; } }

            /// <summary>
            /// Three stored entries with an idle worker give false, and so does a busy worker with
            /// no entries. Only stored entries together with a busy worker make the task required.
            /// </summary>
            protected override Task<bool> CheckIsRequired()
            {
                if (EcmControl<EcmLocalEntryDao, EcmLocalEntry>.QueryAll(Context).Count() > 0)
                {
                    return Task.FromResult(App.BackgroundWorker.IsBusy);
                }

                return Task.FromResult(false);
            }

            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {

                var stopWatch = new Stopwatch();

                try
                {
                    var anzahl = EcmControl<EcmLocalEntryDao, EcmLocalEntry>.QueryAll(Context).Count();
                    // Exactly one entry picks the Package text; any other count picks Packages.
                    // For example, a count of 2 shows Name, 2 and the Packages text in brackets.
                    string syncText = Name + " " + anzahl.ToString() + " (" + ((anzahl == 1) ? Translator.Dic.Package : Translator.Dic.Packages) + ")";
                    ecmSyncLog.InvokeTaskInfoText(syncText, 0);

                    stopWatch.Start();
                    // The wait counts as a request in the log even though no web service is
                    // called, which is why serviceDuration is logged as 0 on success.
                    ecmSyncLog.requestCount += 1;
                    // Waits until the background worker is idle, so that pending uploads finish
                    // before sync goes on. CancellationToken can end the wait early by throwing.
                    // The idle lock is given back at once, so the worker runs its queue again.
                    await App.BackgroundWorker.LockIdleAsync(CancellationToken).ConfigureAwait(false);
                    App.BackgroundWorker.ReleaseIdle();

                    stopWatch.Stop();
                    ecmSyncLog.successCount += 1;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    {
                        operationName = Name,
                        duration = (int)stopWatch.ElapsedMilliseconds,
                        serviceDuration = 0,
                        success = true,
                        errorMessage = String.Empty,
                        elementCount = 0
                    });

                }
                catch (Exception ex)
                {
                    // The stopwatch is not stopped here, so duration reads the time elapsed up to
                    // this point. If the failure came before Start, duration is 0.
                    ecmSyncLog.errorCount += 1;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    {
                        operationName = Name,
                        duration = (int)stopWatch.ElapsedMilliseconds,
                        serviceDuration = -1,
                        success = false,
                        errorMessage = ex.Message + ";",
                        elementCount = 0
                    });
                    throw;
                }

            }
        }
    }
}
