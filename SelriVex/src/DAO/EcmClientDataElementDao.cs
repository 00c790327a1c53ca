/*
 * Declares an abstract data element made of a string elementId and two flags, deleted and
 * isreadonly.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientDataElementDao : EcmDao
    {
        protected EcmClientDataElementDao()
        {
        }
        public abstract String elementId { get; set; }
        public abstract bool deleted { get; set; }
        public abstract bool isreadonly { get; set; }
    }
}
