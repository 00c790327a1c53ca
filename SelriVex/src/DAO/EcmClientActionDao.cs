/*
 * Declares the abstract shape of a client action as get/set properties with no storage: a remote
 * id, name, description, icon and icon color, a type, agbUrl and agbHash strings, and two flags. A
 * subclass must implement every member.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientActionDao : EcmDao
    {
        protected EcmClientActionDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String name { get; set; }
        public abstract String description { get; set; }
        public abstract String icon { get; set; }
        public abstract String iconColor { get; set; }
        public abstract Boolean requiresComment { get; set; }
        public abstract String type { get; set; }
        public abstract String agbUrl { get; set; }
        public abstract String agbHash { get; set; }
        public abstract Boolean allowBatchProcess { get; set; }
    }
}
