/*
 * Pairs a source field id with a target field id for a client mask schedule view, storing both,
 * plus remoteId, in its DAO through pass-through properties. Instances are collected by the view's
 * Mappings list, which queries them by the view's local id, and the SOAPParent property carries
 * the link back to the view.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskScheduleViewMapping : EcmControl<EcmClientMaskScheduleViewMappingDao, EcmClientMaskScheduleViewMapping>
    {
        public EcmClientMaskScheduleViewMapping(EcmContext context, EcmClientMaskScheduleViewMappingDao dao) : base(context, dao) { }
        public EcmClientMaskScheduleViewMapping(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskScheduleViewMappingDaoInstance()) { }

        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public long sourceFieldId { get { return DAO.sourceFieldId; } set { DAO.sourceFieldId = value; } }
        [SOAP]
        public long targetFieldId { get { return DAO.targetFieldId; } set { DAO.targetFieldId = value; } }


        [SOAPParent]
        public long EcmClientMaskScheduleViewId { get { return DAO.EcmClientMaskScheduleViewId; } set { DAO.EcmClientMaskScheduleViewId = value; } }
    }
}
