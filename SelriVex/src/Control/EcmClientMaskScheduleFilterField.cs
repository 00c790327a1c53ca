/*
 * Wraps the DAO of one filter field of a client mask schedule view, passing each property straight
 * through to the matching DAO field. ecmFieldId refers to a field by id, position and label hold
 * the entry's order and text, and the SOAPParent property ties it to the view whose FilterFields
 * list loads these records by the view's local id.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskScheduleFilterField : EcmControl<EcmClientMaskScheduleFilterFieldDao, EcmClientMaskScheduleFilterField>
    {
        public EcmClientMaskScheduleFilterField(EcmContext context, EcmClientMaskScheduleFilterFieldDao dao) : base(context, dao) { }
        public EcmClientMaskScheduleFilterField(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskScheduleFilterFieldDaoInstance()) { }

        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public long ecmFieldId { get { return DAO.ecmFieldId; } set { DAO.ecmFieldId = value; } }
        [SOAP]
        public int position { get { return DAO.position; } set { DAO.position = value; } }
        [SOAP]
        public string label { get { return DAO.label; } set { DAO.label = value; } }


        [SOAPParent]
        public long EcmClientMaskScheduleViewId { get { return DAO.EcmClientMaskScheduleViewId; } set { DAO.EcmClientMaskScheduleViewId = value; } }
    }
}
