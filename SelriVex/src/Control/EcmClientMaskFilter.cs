/*
 * Models a named filter of a client mask. Scalar settings pass through to the DAO. FilterValues
 * loads the filter's value rows from EcmClientMaskFilterValues by this filter's local id the first
 * time it is read. custom is the only DAO property here without [SOAP], and the list is tagged
 * under the name "filterValues".
 */
using System.Collections.Generic;
using System.Linq;
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskFilter : EcmControl<EcmClientMaskFilterDao, EcmClientMaskFilter>
    {
        public EcmClientMaskFilter(EcmContext context, EcmClientMaskFilterDao dao) : base(context, dao) { }
        public EcmClientMaskFilter(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFilterDaoInstance()) { }

        /// <summary>
        /// Cache behind FilterValues, null until the first read.
        /// </summary>
        private List<EcmClientMaskFilterValues> filterValues;
        
        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        [SOAP]
        public string name
        {
            get { return DAO.name; }
            set { DAO.name = value; }
        }

        [SOAP]
        public bool autoFilter
        {
            get { return DAO.autoFilter; }
            set { DAO.autoFilter = value; }
        }

        [SOAP]
        public bool forced
        {
            get { return DAO.forced; }
            set { DAO.forced = value; }
        }

        [SOAP]
        public bool visible
        {
            get { return DAO.visible; }
            set { DAO.visible = value; }
        }

        [SOAP]
        public string applicableFor
        {
            get { return DAO.applicableFor; }
            set { DAO.applicableFor = value; }
        }

        [SOAP]
        public long embeddedMaskId
        {
            get { return DAO.embeddedMaskId; }
            set { DAO.embeddedMaskId = value; }
        }

        [SOAP]
        public long scheduleMaskViewId
        {
            get { return DAO.scheduleMaskViewId; }
            set { DAO.scheduleMaskViewId = value; }
        }

        public bool custom
        {
            get { return DAO.custom; }
            set { DAO.custom = value; }
        }

        /// <summary>
        /// Keys the child query by DAO.id, the local id, whereas the field lookups in the sibling
        /// classes use remote ids. A query with no rows yields an empty list, which is cached, so
        /// no second query runs. Items added to or removed from the returned list stay in the
        /// cache.
        /// </summary>
        [SOAP("filterValues")]
        public List<EcmClientMaskFilterValues> FilterValues
        {
            get
            {
                if (filterValues == null)
                {
                    filterValues = EcmClientMaskFilterValues.QueryByParent(Context, DAO.id).ToList();
                }
                return filterValues;
            }
        }

        [SOAPParent]
        public long EcmMaskId
        {
            get { return DAO.EcmMaskId; }
            set { DAO.EcmMaskId = value; }
        }

        /// <summary>
        /// A null name concatenates as empty, which gives ": " followed by the base text.
        /// </summary>
        public override string ToString()
        {
            return name+": "+base.ToString();
        }
    }

}
