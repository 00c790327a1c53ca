/*
 * Represents one filter constraint of a client mask schedule view as a thin wrapper whose
 * properties read and write the matching DAO fields. The SOAP-tagged properties carry the
 * constraint's data, and EcmClientMaskScheduleViewId, tagged SOAPParent, links it to the owning
 * view, whose Filters list loads these constraints by passing the view's local id to
 * QueryByParent.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskScheduleConstraint : EcmControl<EcmClientMaskScheduleConstraintDao, EcmClientMaskScheduleConstraint>
    {
        public EcmClientMaskScheduleConstraint(EcmContext context, EcmClientMaskScheduleConstraintDao dao) : base(context, dao) { }
        /// <summary>
        /// Gets its DAO from the context's DaoProvider instead of taking one from the caller.
        /// </summary>
        public EcmClientMaskScheduleConstraint(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskScheduleConstraintDaoInstance()) { }

        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public long filterFieldId { get { return DAO.filterFieldId; } set { DAO.filterFieldId = value; } }
        [SOAP]
        public string chooseValue { get { return DAO.chooseValue; } set { DAO.chooseValue = value; } }
        [SOAP]
        public string compareValue { get { return DAO.compareValue; } set { DAO.compareValue = value; } }
        [SOAP]
        public int filterGroup { get { return DAO.filterGroup; } set { DAO.filterGroup = value; } }
        [SOAP]
        public int displayGroup { get { return DAO.displayGroup; } set { DAO.displayGroup = value; } }


        [SOAPParent]
        public long EcmClientMaskScheduleViewId { get { return DAO.EcmClientMaskScheduleViewId; } set { DAO.EcmClientMaskScheduleViewId = value; } }
    }
}
