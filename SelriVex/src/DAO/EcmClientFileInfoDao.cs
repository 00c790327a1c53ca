/*
 * Declares an abstract file entry: a file id and name, a transfer type, the size with a part count
 * and part size, links to a data element, definition and element id, an absolute path and subRoot,
 * and the changed, needsCommit and onlineCache flags. Every member is an abstract get/set
 * property, so a subclass supplies the storage.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientFileInfoDao : EcmDao
    {
        protected EcmClientFileInfoDao()
        {
        }
        public abstract String fileid { get; set; }
        public abstract String name { get; set; }
        public abstract String transferType { get; set; }
        public abstract Boolean changed { get; set; }
        public abstract Int64 size { get; set; }
        public abstract Int32 partCount { get; set; }
        public abstract Int32 partSize { get; set; }
        public abstract Int64 EcmClientDataElementId { get; set; }
        public abstract Int64 definitionId { get; set; }
        public abstract String elementId { get; set; }
        public abstract String AbsolutePath { get; set; }
        public abstract bool needsCommit { get; set; }
        public abstract String subRoot { get; set; }
        public abstract Boolean onlineCache { get; set; }
    }
}
