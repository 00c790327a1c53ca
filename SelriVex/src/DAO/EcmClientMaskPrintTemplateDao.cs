/*
 * Declares an abstract print template: a label, a file name, a data string and an md5sum string,
 * plus remote and mask ids.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskPrintTemplateDao : EcmDao
    {

        protected EcmClientMaskPrintTemplateDao() : base()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String label { get; set; }
        public abstract String fileName { get; set; }
        public abstract String data { get; set; }
        public abstract String md5sum { get; set; }
        public abstract Int64 EcmClientMaskId { get; set; }
    }
}
