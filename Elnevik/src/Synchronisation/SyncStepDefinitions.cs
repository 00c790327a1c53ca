using SelriVex;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using static SelriVex.WebService.WebServiceRequests;

namespace Elnevik.Synchronisation
{
    /// <summary>
    /// Downloads the index definitions and the client masks and replaces the stored ones. Runs
    /// after the device is registered and before the global filters and the data, which both need
    /// the definitions.
    /// </summary>
    public class SyncStepDefinitions : SyncStep
    {
        public SyncStepDefinitions(EcmContext context) : base(context)
        {
        }

        public override float ProgressWeight => 0.2f;

        /// <summary>
        /// Definitions and masks are loaded by one task in one transaction, so the stored masks
        /// always belong to the stored definitions, and no second task can roll back the
        /// transaction of this one (SyncTask.RunAsync cancels whatever transaction is open).
        /// </summary>
        [SyncTaskClass(false, true, true)]
        public class SyncTaskDefinitions : SyncTask
        {
            public override string Name => Translator.Dic.Forms;
            public override string Description => Translator.Dic.LoadFormsConfiguration;
            public override string Icon => "fa-list-alt";

            protected override Task<bool> CheckIsRequired()
            {
                // Always required: the server's lists become the whole local set on every sync,
                // like the global filters.
                return Task.FromResult(true);
            }

            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                // Both replies are fetched before the transaction, so a failed request leaves the
                // stored definitions and masks untouched.
                ecmSyncLog.InvokeTaskInfoText(Translator.Dic.LoadIndexdefintions, 10);
                XmlNodeList definitionNodes = await Request(ecmSyncLog, "GetIndexDefinitions", "ecmIndexDefinitions",
                    () => WebServiceRequests.GetIndexDefinitions(Context)).ConfigureAwait(false);
                Progress = 0.3;
                CheckCanceled();

                ecmSyncLog.InvokeTaskInfoText(Translator.Dic.FormsLoading, 20);
                // Only the masks themselves are read: each carries its dashboardItems, so the
                // top-level ecmClientMaskDashboardItems copies of the reply are left out.
                XmlNodeList maskNodes = await Request(ecmSyncLog, "GetClientMasks", "ecmClientMasks",
                    () => WebServiceRequests.GetClientMasks(Context)).ConfigureAwait(false);
                Progress = 0.6;
                CheckCanceled();

                var stopWatch = Stopwatch.StartNew();
                try
                {
                    // Read before the delete: the sync cursor of each definition and its storage
                    // table as it is now.
                    var oldDefinitions = new Dictionary<long, (EcmIndexDefinition definition, Table table)>();
                    foreach (EcmIndexDefinition old in EcmIndexDefinition.QueryAll(Context))
                    {
                        if (!oldDefinitions.ContainsKey(old.remoteId))
                            oldDefinitions[old.remoteId] = (old, old.ToStorageTable());
                    }

                    // The definitions stored, each with its old storage table when it keeps the
                    // table's name (null otherwise).
                    var stored = new List<(EcmIndexDefinition definition, Table oldTable)>();

                    await Context.Database.BeginTransactionAsync(CancellationToken).ConfigureAwait(false);
                    try
                    {
                        DeleteAllWithChildren(typeof(EcmIndexDefinition));
                        DeleteAllWithChildren(typeof(EcmClientMask));

                        int fields = 0;
                        foreach (XmlNode node in definitionNodes)
                        {
                            var definition = node.ConvertTo<EcmIndexDefinition>(Context);
                            fields += definition.Fields.Count;

                            oldDefinitions.TryGetValue(definition.remoteId, out var old);
                            bool sameTable = old.definition != null && old.definition.name == definition.name;
                            // The data already downloaded stays valid while the table keeps its
                            // columns: the definition goes on from its old sync cursor. A new or
                            // renamed definition, or one with new fields, loads all its data
                            // again, so the new columns get their values.
                            if (sameTable && definition.Fields.All(f => old.table.ContainsField(f.name)))
                            {
                                definition.lastSync = old.definition.lastSync;
                                definition.NeedSync = old.definition.NeedSync;
                            }
                            definition.Insert();
                            stored.Add((definition, sameTable ? old.table : null));
                        }

                        foreach (XmlNode node in maskNodes)
                        {
                            var mask = node.ConvertTo<EcmClientMask>(Context);
                            // The mask remembers the server version it was made for
                            // (EcmClientMask.CheckCompatible).
                            mask.ServerVersion = Context.Config.SERVER_VERSION;
                            mask.Insert();
                        }

                        Context.Database.Commit();

                        lock (ecmSyncLog)
                        {
                            ecmSyncLog.fieldsTotal += fields;
                            ecmSyncLog.masksTotal += maskNodes.Count;
                        }
                    }
                    catch (Exception)
                    {
                        // Rolled back here, so SyncTask.RunAsync finds no transaction of this task
                        // left open.
                        if (Context.Database.IsInTransaction) Context.Database.CancelTransaction();
                        throw;
                    }

                    // The storage tables are made after the commit, one by one: a table that cannot
                    // be made is a warning of its definition (whose data then fails to load); it
                    // stops neither the other tables nor the definitions and masks already stored.
                    string warnings = string.Empty;
                    foreach (var (definition, oldTable) in stored)
                    {
                        try
                        {
                            Table table = definition.ToStorageTable();
                            table.Create();
                            if (oldTable != null) table.UpdateFields(oldTable);
                        }
                        catch (Exception ex)
                        {
                            Log.Warn(LOG_CHANNEL.SYNC, "Could not create the storage table of " + definition.name, ex);
                            warnings += "Could not create the storage table of " + definition.name + ": " + ex.Message + ";";
                        }
                    }
                    stopWatch.Stop();
                    Log.Info(LOG_CHANNEL.SYNC, $"{definitionNodes.Count} index definitions and {maskNodes.Count} masks stored in {stopWatch.ElapsedMilliseconds} ms.");
                    if (!string.IsNullOrEmpty(warnings))
                    {
                        lock (ecmSyncLog)
                        {
                            ecmSyncLog.warnCount++;
                            ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                            { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = 0, success = true, errorMessage = warnings, elementCount = definitionNodes.Count });
                        }
                    }
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    lock (ecmSyncLog)
                    {
                        ecmSyncLog.errorCount++;
                        ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                        { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = ex.Message + ";", elementCount = 0 });
                    }
                    throw;
                }
            }

            /// <summary>
            /// Sends one request (three tries) and returns the reply elements of the given name;
            /// the request is written to the sync log either way.
            /// </summary>
            private async Task<XmlNodeList> Request(EcmSyncLog ecmSyncLog, string operation, string element, Func<Task<EcmServiceResponse>> call)
            {
                var stopWatch = Stopwatch.StartNew();
                try
                {
                    lock (ecmSyncLog) ecmSyncLog.requestCount++;
                    EcmServiceResponse response = await ErrorRecovery.TryWebService(call, 3, LOG_CHANNEL.SYNC).ConfigureAwait(false);
                    stopWatch.Stop();
                    if (!response.successful) throw new SyncException(response.faultcode + ": " + response.faultstring, response);

                    XmlNodeList nodes = response.Select(element);
                    lock (ecmSyncLog)
                    {
                        ecmSyncLog.successCount++;
                        ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                        { operationName = operation, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = (int)stopWatch.ElapsedMilliseconds, success = true, errorMessage = string.Empty, elementCount = nodes.Count });
                    }
                    return nodes;
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    lock (ecmSyncLog)
                    {
                        ecmSyncLog.errorCount++;
                        ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                        { operationName = operation, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = ex.Message + ";", elementCount = 0 });
                    }
                    throw;
                }
            }

            /// <summary>
            /// Empties the table of a control type and the tables of all its children, found the
            /// way EcmControl.InsertChildren finds them: the [SOAP] lists whose items are controls.
            /// </summary>
            private void DeleteAllWithChildren(Type controlType, HashSet<Type> done = null)
            {
                done = done ?? new HashSet<Type>();
                if (!done.Add(controlType)) return;

                MethodInfo deleteAll = controlType.GetMethod("DeleteAll", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, new[] { typeof(IDatabase) }, null);
                deleteAll.Invoke(null, new object[] { Context.Database });

                foreach (PropertyInfo prop in controlType.GetProperties())
                {
                    if (prop.GetCustomAttribute<SOAP>(true) == null || !typeof(IList).IsAssignableFrom(prop.PropertyType) || !prop.PropertyType.IsGenericType) continue;
                    Type itemType = prop.PropertyType.GetGenericArguments()[0];
                    if (typeof(IEcmControl).IsAssignableFrom(itemType)) DeleteAllWithChildren(itemType, done);
                }
            }
        }
    }
}
