/*
 * Declares an abstract schedule filter field: an ecmFieldId, an Int32 position, a label and an
 * EcmClientMaskScheduleViewId.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskScheduleFilterFieldDao : EcmDao
    {

        protected EcmClientMaskScheduleFilterFieldDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract Int64 ecmFieldId { get; set; }
        public abstract Int32 position { get; set; }
        public abstract String label { get; set; }
        public abstract Int64 EcmClientMaskScheduleViewId { get; set; }
    }
}
