/*
 * Holds one condition row of a client mask filter: a field id, a compare type and up to two
 * values, grouped by filterGroup and owned by the filter through EcmClientMaskFilterId.
 * EcmClientMaskFilter.FilterValues loads these rows by parent, and EcmField resolves the
 * referenced field definition lazily by remote id.
 */
using SelriVex.Tools;
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskFilterValues : EcmControl<EcmClientMaskFilterValuesDao, EcmClientMaskFilterValues>
    {
        public EcmClientMaskFilterValues(EcmContext context, EcmClientMaskFilterValuesDao dao) : base(context, dao) { }
        public EcmClientMaskFilterValues(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFilterValuesDaoInstance()) { }

        private EcmFieldDefinition ecmField;
        
        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        [SOAP]
        public long ecmFieldId
        {
            get { return DAO.ecmFieldId; }
            set { DAO.ecmFieldId = value; }
        }

        [SOAP]
        public string compareType
        {
            get { return DAO.compareType; }
            set { DAO.compareType = value; }
        }

        [SOAP]
        public string value1
        {
            get { return DAO.value1; }
            set { DAO.value1 = value; }
        }

        [SOAP]
        public string value2
        {
            get { return DAO.value2; }
            set { DAO.value2 = value; }
        }

        [SOAP]
        public int filterGroup
        {
            get { return DAO.filterGroup; }
            set { DAO.filterGroup = value; }
        }

        [SOAPParent]
        public long EcmClientMaskFilterId
        {
            get { return DAO.EcmClientMaskFilterId; }
            set { DAO.EcmClientMaskFilterId = value; }
        }

        /// <summary>
        /// Cached once found. A missing definition yields null on every read and repeats the query
        /// each time.
        /// </summary>
        public EcmFieldDefinition EcmField
        {
            get
            {
                if (ecmField == null) ecmField = EcmFieldDefinition.QueryByRemoteId(Context, ecmFieldId);
                return ecmField;
            }
        }

        /// <summary>
        /// Prints "null" in place of the name when the field cannot be resolved, and null values
        /// concatenate as empty. For example, a field named Status with compareType EQ, value1 open
        /// and no value2 gives "Status EQ open " with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return (EcmField?.name ?? "null") + " " + compareType + " " + value1 + " " + value2;
        }
    }
}
