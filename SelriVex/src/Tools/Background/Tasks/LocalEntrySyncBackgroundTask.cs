/*
 * Background task that commits locally stored entries, working outward from a set of root entries.
 * It returns at once if any local entry has a non-zero localAutoIncrement. Otherwise it repeatedly
 * commits the entries whose CheckUnsolvedDependencies returns false. With a non-empty starting
 * list, only entries whose element matches a listed one are committed. Each committed entry, and
 * the local entries whose parent is that entry, join the list, so following passes can reach
 * dependents. The loop ends on cancellation or when a pass makes no progress. The result is true
 * unless an exception escapes the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools.Logger;

namespace SelriVex.Tools.Background.Tasks
{
    public class LocalEntrySyncBackgroundTask : BackgroundTask<bool>
    {
        private EcmContext Context { get; }
        /// <summary>
        /// Elements whose entries may be committed; it grows while the task runs.
        /// </summary>
        private List<Entry> CurrentRootEntry { get; } = new List<Entry>();


        public LocalEntrySyncBackgroundTask(EcmContext context, Entry entry, List<Entry> entries = null) 
            : base(MakeName(null))
        {
            
            // A null context is rejected; entry and entries are both optional and are combined
            // into one list.
            Context = context ?? throw new ArgumentNullException(nameof(context));
            if (entry != null)
            {
                CurrentRootEntry.Add(entry);
            }
            if (entries != null)
            {
                CurrentRootEntry.AddRange(entries);
            }
        }


        protected override async Task<bool> ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Any local entry with a non-zero localAutoIncrement makes the task finish with
                // true without committing anything.
                if (EcmLocalEntry.QueryAll(Context, null).Where(a => a.localAutoIncrement != 0).Count() > 0)
                {
                    return true;
                }


                // A task started with an empty list commits every entry.
                bool everyEntry = CurrentRootEntry.Count == 0;
                // Each pass re-queries the local entries, because commits made in the previous
                // pass change which entries are free of dependencies.
                while (!cancellationToken.IsCancellationRequested)
                {
                    var countBefore = EcmLocalEntry.QueryAll(Context, null).Count();
                    var rootEntries = EcmLocalEntry.QueryAll(Context, null).Where(delegate (EcmLocalEntry e) { return !e.CheckUnsolvedDependencies(); }).ToList();
                    Log.Info(LOG_CHANNEL.SYNC, "BGTASK: 03 countBefore:" + countBefore + " rootEntries:" + rootEntries.Count());
                    if (rootEntries.Any() && countBefore > 0)
                    {

                        int errorCount = 0;
                        foreach (var entry in rootEntries)
                        {
                            var re = entry.QueryEntry();
                            // Otherwise only entries whose element is already in the list are
                            // committed.
                            if (!everyEntry && !CurrentRootEntry.Any(a => a.ElementId == re.ElementId))
                            {
                                continue;
                            }
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            try
                            {
                                Log.Info(LOG_CHANNEL.SYNC, "BGTASK: 04 Commit Entry", entry);
                                // The children are collected before the commit and added to the
                                // list afterwards, so they become eligible in a later pass.
                                var allEntries = EcmLocalEntry.QueryAll(Context, null).Where(e => e.parentElementId == entry.elementId).ToList();
                                var resultElementId = await entry.CommitAsync();
                                CurrentRootEntry.Add(re);
                                foreach (EcmLocalEntry e in allEntries)
                                {
                                    CurrentRootEntry.Add(e.QueryEntry());
                                }
                                Log.Info(LOG_CHANNEL.SYNC, "BGTASK: 05 comitted Entry: " + resultElementId);
                            }
                            catch (Exception ex)
                            {
                                // A failed entry is logged and skipped; the rest of the pass
                                // continues.
                                errorCount++;
                                var msg = "06 Could not commit entry: " + ex.Message;
                                Log.Error(LOG_CHANNEL.SYNC, "BGTASK: " + msg + " stack:" + ex.StackTrace, entry, ex);
                            }
                        }
                        // Stop infinite loop from potentially no commits
                        var countAfter = EcmLocalEntry.QueryAll(Context, null).Count();
                        Log.Info(LOG_CHANNEL.SYNC, "BGTASK: 07 after:" + countAfter + " before:" + countBefore
                                                                       + " errorCount:" + errorCount 
                                                                       + " root:" + rootEntries.Count());
                        // Stop when the entry count did not change, nothing is left, or every
                        // dependency-free entry failed. Entries skipped by the list filter do not
                        // count as failures.
                        if (countBefore == countAfter || countAfter == 0 || errorCount == rootEntries.Count())
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                Log.Info(LOG_CHANNEL.SYNC, "BGTASK: 08a return true");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception outside a single commit ends the task with false instead of
                // propagating.
                String msg = "08b BG Exception: " + ex.Message;
                Log.Error(LOG_CHANNEL.SYNC, "BGTASK: " + msg + " stack:" + ex.StackTrace, ex);
                return false;
            }
        }



        /// <summary>
        /// Always called with null here, so the name refers to all indices.
        /// </summary>
        private static string MakeName(EcmIndexDefinition indexDefinition)
        {
            var name = new StringBuilder();
            name.Append("Commiting entries for ");
            if (indexDefinition != null)
            {
                name.Append("index ");
                name.Append(indexDefinition.name);
            }
            else
            {
                name.Append(" all indices.");
            }
            return name.ToString();
        }
    }
}
