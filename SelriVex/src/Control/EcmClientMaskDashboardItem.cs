/*
 * Wraps an EcmClientMaskDashboardItemDao for a dashboard item. Its position, label, colours, image
 * and count flags pass straight through to the DAO. Two related objects are loaded lazily and
 * cached: the mask by its local id through EcmClientMask.QueryById, and the filter by its remote
 * id through EcmClientMaskFilter.QueryByRemoteId. The static AnyOffline walks the stored items and
 * checks each one's mask.
 */
using System.Linq;
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskDashboardItem : EcmControl<EcmClientMaskDashboardItemDao, EcmClientMaskDashboardItem>
    {
        /// <summary>
        /// Caches for Mask and Filter; filled on first read and not reset if EcmMaskId or filterId
        /// change.
        /// </summary>
        private EcmClientMask mask;
        private EcmClientMaskFilter filter;

        public EcmClientMaskDashboardItem(Context.EcmContext context, EcmClientMaskDashboardItemDao dao) : base(context, dao)
        {
        }

        public EcmClientMaskDashboardItem(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskDashboardItemDaoInstance())
        {
        }

        public override long Id { get => DAO.id; set => DAO.id = value; }
        /// <summary>
        /// Uses the local-id query on EcmMaskId, while Filter uses the remote-id query; a null
        /// result is not kept, so the lookup repeats on the next read.
        /// </summary>
        public EcmClientMask Mask => mask ?? (mask = EcmClientMask.QueryById(Context, EcmMaskId));
        [SOAP] public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        [SOAP] public long filterId { get => DAO.filterId; set => DAO.filterId = value; }
        [SOAP] public int position { get => DAO.position; set => DAO.position = value; }
        [SOAP] public string label { get => DAO.label; set => DAO.label = value; }
        [SOAP] public string icon { get => DAO.icon; set => DAO.icon = value; }
        [SOAP] public string backgroundColor { get => DAO.backgroundColor; set => DAO.backgroundColor = value; }
        [SOAP] public string iconColor { get => DAO.iconColor; set => DAO.iconColor = value; }
        [SOAP] public string textColor { get => DAO.textColor; set => DAO.textColor = value; }
        [SOAP] public string imageName { get => DAO.imageName; set => DAO.imageName = value; }
        [SOAP] public string imageData { get => DAO.imageData; set => DAO.imageData = value; }
        [SOAP] public bool showCount { get => DAO.showCount; set => DAO.showCount = value; }
        [SOAP] public bool showFullscreenCount { get => DAO.showFullscreenCount; set => DAO.showFullscreenCount = value; }
        [SOAPParent] public long EcmMaskId { get => DAO.EcmMaskId; set => DAO.EcmMaskId = value; }

        public EcmClientMaskFilter Filter =>
            filter ?? (filter = EcmClientMaskFilter.QueryByRemoteId(Context, filterId));

        /// <summary>
        /// Loads every item ordered by position and stops at the first one whose mask has
        /// onlineView false, returning true; with no items it returns false. Each visited item's
        /// Mask is queried, and a mask that does not resolve throws when onlineView is read.
        /// </summary>
        public static bool AnyOffline(EcmContext context) => QueryAll(context, "position ASC").Any(di => !di.Mask.onlineView);
    }
}
