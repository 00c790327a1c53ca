/*
 * Wraps the DAO of one group flag in a client mask schedule view, a label with a background color,
 * with each property reading and writing the matching DAO field. EcmClientMaskScheduleViewId,
 * tagged SOAPParent, links the flag to its view, whose GroupFlags list loads these rows through
 * QueryByParent using the view's local id.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskScheduleViewGroupFlag : EcmControl<EcmClientMaskScheduleViewGroupFlagDao, EcmClientMaskScheduleViewGroupFlag>
    {
        public EcmClientMaskScheduleViewGroupFlag(EcmContext context, EcmClientMaskScheduleViewGroupFlagDao dao) : base(context, dao) { }
        public EcmClientMaskScheduleViewGroupFlag(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskScheduleViewGroupFlagDaoInstance()) { }

        public override long Id { get { return DAO.id; } set { DAO.id = value; } }
       
        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public string label { get { return DAO.label; } set { DAO.label = value; } }
        [SOAP]
        public string backgroundColor { get { return DAO.backgroundColor; } set { DAO.backgroundColor = value; } }


        [SOAPParent]
        public long EcmClientMaskScheduleViewId { get { return DAO.EcmClientMaskScheduleViewId; } set { DAO.EcmClientMaskScheduleViewId = value; } }
    }
}
