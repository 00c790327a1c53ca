/*
 * Declares an abstract schedule constraint: a filterFieldId, chooseValue and compareValue strings,
 * an Int32 filterGroup and displayGroup, and an EcmClientMaskScheduleViewId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskScheduleConstraintDao : EcmDao
    {
        protected EcmClientMaskScheduleConstraintDao() { }

        public abstract long remoteId { get; set; }
        public abstract Int64 filterFieldId { get; set; }
        public abstract String chooseValue { get; set; }
        public abstract String compareValue { get; set; }
        public abstract Int32 filterGroup { get; set; }
        public abstract Int32 displayGroup { get; set; }
        public abstract Int64 EcmClientMaskScheduleViewId { get; set; }
    }
}
