/*
 * Declares an abstract mask icon with a name and title. The icon is given three ways: a source
 * string, a field id and a fixed icon string. The color is declared the same three ways. It also
 * has a row and column position and an overwriteContent flag.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskIconDao : EcmDao
    {
        protected EcmClientMaskIconDao()
        {
        }
        public abstract long remoteId { get; set; }
        public abstract String name { get; set; }
        public abstract String title { get; set; }
        public abstract String iconSource { get; set; }
        public abstract Int64 iconFieldId { get; set; }
        public abstract String icon { get; set; }
        public abstract String colorSource { get; set; }
        public abstract Int64 colorFieldId { get; set; }
        public abstract String color { get; set; }
        public abstract Int32 rowPos { get; set; }
        public abstract Int32 colPos { get; set; }
        public abstract Boolean overwriteContent { get; set; }
        public abstract Int64 EcmClientMaskId { get; set; }
    }
}
