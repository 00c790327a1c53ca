/*
 * Declares an abstract dashboard item: ids for the mask, the remote side and a filter, a position
 * and label, an icon with background, icon and text colors, image name and data strings, and two
 * count flags.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskDashboardItemDao : EcmDao
    {
        protected EcmClientMaskDashboardItemDao()
        {
        }
        /// <summary>
        /// EcmMaskId is spelled differently here from the EcmClientMaskId used by other mask child
        /// records.
        /// </summary>
        public abstract long EcmMaskId { get; set; }
        public abstract long remoteId { get; set; }
        public abstract long filterId { get; set; }
        public abstract int position { get; set; }
        public abstract string label { get; set; }
        public abstract String icon { get; set; }
        public abstract string backgroundColor { get; set; }
        public abstract string iconColor { get; set; }
        public abstract string textColor { get; set; }
        public abstract string imageName { get; set; }
        public abstract string imageData { get; set; }
        public abstract bool showCount { get; set; }
        public abstract Boolean showFullscreenCount { get; set; }
    }
}
