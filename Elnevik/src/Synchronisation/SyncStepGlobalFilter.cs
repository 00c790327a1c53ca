/*
 * Replaces the locally stored global filters with those fetched from the server, as a sync task
 * that runs on every sync. The fetch goes through ErrorRecovery.TryWebService, and a failed
 * response becomes a SyncException. Inside one database transaction the task deletes all stored
 * global filters and their display fields, then inserts one filter per returned node and flags the
 * index definitions of its value fields. Success and failure each add one entry to the sync log.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Synchronisation;
using System;
using System.Threading.Tasks;
using SelriVex.WebService;
using System.Xml;
using SelriVex.Tools;
using SelriVex.DAO;
using System.Linq;

namespace Elnevik.Synchronisation
{
    public class SyncStepGlobalFilter : SyncStep
    {
        public SyncStepGlobalFilter(EcmContext context) : base(context)
        {

        }


        [SyncTaskClass(false, true, true)]
        public class SyncTaskGlobalFilter : SyncTask
        {
            public override string Name { get { return Translator.Dic.GlobalFilter; } }
            public override string Description { get { return Translator.Dic.LoadGlobalFilter; } }
            public override string Icon { get { return "fa-filter"; } }

            /// <summary>
            /// No condition is checked, so the filters are fetched again on every sync run.
            /// </summary>
            protected override async Task<bool> CheckIsRequired()
            {
                return true;
            }

            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                var stopWatch = new System.Diagnostics.Stopwatch();

                try
                {
                    ecmSyncLog.InvokeTaskInfoText(Translator.Dic.GlobalFilterLoading, 40);

                    stopWatch.Start();
                    var responseTimer = new System.Diagnostics.Stopwatch();
                    responseTimer.Start();
                    ecmSyncLog.requestCount += 1;
                    EcmServiceResponse response = await ErrorRecovery.TryWebService(() =>
                    {
                        return WebServiceRequests.GetGlobalFilters(Context);
                    }).ConfigureAwait(false);

                    responseTimer.Stop();

                    if (!response.successful)
                    {
                        throw new SyncException(response.faultcode + ": " + response.faultstring);
                    }

                    // The deletes and inserts run between BeginTransactionAsync and Commit. Any
                    // exception between them skips Commit and goes straight to the catch block.
                    await Context.Database.BeginTransactionAsync().ConfigureAwait(false);

                    // Both tables are cleared before inserting, so filters that are missing from
                    // the response do not remain stored.
                    EcmGlobalFilter.DeleteAll(Context.Database);
                    EcmGlobalClientFilterDisplayField.DeleteAll(Context.Database);

                    int counter_index = 0;

                    // With an empty node list the loop body never runs, so Progress is not set and
                    // no division by zero can occur. The commit then leaves both tables empty.
                    XmlNodeList nodeList = response.Select("ecmGlobalClientFilters");
                    foreach (XmlNode node in nodeList)
                    {
                        var globalFilterInSync = node.ConvertTo<EcmGlobalFilter>(Context);
                        globalFilterInSync.Insert();
                        counter_index++;
                        // Progress is the share of nodes handled so far; with 4 nodes it reads
                        // 0.25, 0.5, 0.75 and 1 after the successive inserts.
                        Progress = (float)counter_index / nodeList.Count;
                        // Flags the index definitions used by the filter's value fields so that a
                        // later step (SyncStepData) syncs them; the flag is stored with Update.
                        MarkNeedSync(globalFilterInSync.EcmFieldValueOneField?.IndexDefinition);
                        MarkNeedSync(globalFilterInSync.EcmFieldValueTwoField?.IndexDefinition);

                    }

                    Context.Database.Commit();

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
                    // A serviceDuration of -1 marks a failed entry, and the exception message is
                    // logged with a trailing semicolon.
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

            /// <summary>
            /// The null check is needed because callers pass the result of a null-conditional
            /// access, which is null when the value field or its definition is absent.
            /// </summary>
            private static void MarkNeedSync(EcmIndexDefinition definition)
            {
                if (definition == null) return;
                definition.NeedSync = true;
                definition.Update();
            }

        }
    }
}
