/*
 * Crucial sync exception with a fixed message, thrown by SyncTask.CheckCanceled once cancellation
 * is seen.
 */
namespace SelriVex.Synchronisation
{
    public class SyncCanceledException : CrutialSyncException
    {
        public SyncCanceledException() : base("Synchronization was canceled!")
        {

        }
    }
}
