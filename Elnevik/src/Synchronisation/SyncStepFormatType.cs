/*
 * Updates the device's format type on the server as one sync task, in a step that weighs 0.1 of
 * overall progress. The nested task is required only when the context passes CheckCompatible for
 * the given arguments and the last synced format type differs from the configured one. ExecuteTask
 * makes one UpdateDeviceFormatType call and turns a failed response into a SyncException. Success
 * and failure each add one entry to the sync log, with counters and timings, and a failure is then
 * rethrown.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Synchronisation;
using System.Threading.Tasks;
using SelriVex.WebService;
using System;
using System.Diagnostics;

namespace Elnevik.Synchronisation
{
    public class SyncStepFormatType : SyncStep
    {
        public SyncStepFormatType(EcmContext context) : base(context)
        {

        }

        public override float ProgressWeight { get { return 0.1f; } }


        [SyncTaskClass(false, true, true)]
        public class SyncTaskFormatType : SyncTask
        {
            public override string Name { get { return Translator.Dic.DeviceType; } }
            public override string Description { get { return Translator.Dic.RegisterDevice; } }
            public override string Icon { get { return "fa-mobile-alt"; } }

            /// <summary>
            /// Both conditions must hold, so when the two format type values are equal the task is
            /// skipped even on a compatible context.
            /// </summary>
            protected override Task<bool> CheckIsRequired()
            {
                return Task.FromResult(Context.CheckCompatible(3, 1, 4) && Context.Config.LASTSYNC_FORMATTYPE != Context.Config.FORMATTYPE );
            }

            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                // Two timers are used: stopWatch spans the whole task, while responseTimer starts
                // later and stops earlier, around the web request only. On success,
                // serviceDuration therefore never exceeds duration.
                var stopWatch = new Stopwatch();

                try
                {
                    ecmSyncLog.InvokeTaskInfoText(Translator.Dic.UpdateDeviceInfo, 5);

                    stopWatch.Start();
                    var responseTimer = new Stopwatch();
                    responseTimer.Start();
                    ecmSyncLog.requestCount += 1;

                    EcmServiceResponse response = await WebServiceRequests.UpdateDeviceFormatType(Context);

                    responseTimer.Stop();

                    if (!response.successful)
                    {
                        // Fault code and fault string are joined with a colon, and this message
                        // reaches the catch block's log entry.
                        throw new SyncException(response.faultcode + ": " + response.faultstring);
                    }

                    stopWatch.Stop();

                    ecmSyncLog.successCount += 1;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    {
                        operationName = Name,
                        duration = (int)stopWatch.ElapsedMilliseconds,
                        serviceDuration = (int)responseTimer.ElapsedMilliseconds,
                        success = true,
                        errorMessage = String.Empty,
                        elementCount = 0
                    });

                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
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
                    // Rethrowing after logging passes the failure on to the caller. A
                    // serviceDuration of -1 marks the entry as having no service time.
                    throw;
                }

            }

        }
    }
}
