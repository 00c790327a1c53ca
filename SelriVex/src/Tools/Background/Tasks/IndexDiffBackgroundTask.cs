/*
 * Asks an index definition whether its server data changed and returns that answer as the task
 * result. Only the 0–100 progress range is set here; the base Run reports 0 at the start and the
 * maximum on success, with nothing in between.
 */
using System.Threading;
using System.Threading.Tasks;
using SelriVex.Control;

namespace SelriVex.Tools.Background.Tasks
{
    public class IndexDiffBackgroundTask : BackgroundTask<bool>
    {
        private EcmIndexDefinition IndexDefinition { get; }
        
        public IndexDiffBackgroundTask(EcmIndexDefinition indexDefinition) : base(MakeName(indexDefinition))
        {
            IndexDefinition = indexDefinition;
        }

        private static string MakeName(EcmIndexDefinition indexDefinition)
        {
            return "Checking for data changes in index " + indexDefinition.name;
        }

        protected override async Task<bool> ExecuteAsync(CancellationToken cancellationToken)
        {
            UpdateMaxProgress(100);
            return await IndexDefinition.CheckForChangesAsync(cancellationToken);
        }
    }
}
