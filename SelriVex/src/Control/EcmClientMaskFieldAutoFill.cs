/*
 * Wraps an EcmClientMaskFieldAutoFillDao so that each property reads and writes straight through
 * to the DAO, with no copy of its own. The [SOAP] properties and the [SOAPParent] mask-field id
 * are the members tagged for the web-service layer.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Tools;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskFieldAutoFill : EcmControl<EcmClientMaskFieldAutoFillDao, EcmClientMaskFieldAutoFill>
    {
        public EcmClientMaskFieldAutoFill(EcmContext context, EcmClientMaskFieldAutoFillDao dao) : base(context, dao) { }
        /// <summary>
        /// Without a DAO argument, the instance asks context.DaoProvider for one, so both
        /// constructors leave the wrapper backed by a DAO.
        /// </summary>
        public EcmClientMaskFieldAutoFill(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFieldAutoFillDaoInstance()) { }

        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        [SOAP]
        public long nstFieldId
        {
            get { return DAO.nstFieldId; }
            set { DAO.nstFieldId = value; }
        }

        [SOAP]
        public long targetFieldId
        {
            get { return DAO.targetFieldId; }
            set { DAO.targetFieldId = value; }
        }

        [SOAP]
        public bool overwrite
        {
            get { return DAO.overwrite; }
            set { DAO.overwrite = value; }
        }
        
        [SOAP]
        public bool cascadeClear
        {
            get { return DAO.cascadeClear; }
            set { DAO.cascadeClear = value; }
        }

        /// <summary>
        /// Links the rule to its owning client mask field by that field's id, and carries
        /// [SOAPParent] rather than [SOAP].
        /// </summary>
        [SOAPParent]
        public long EcmClientMaskFieldId
        {
            get { return DAO.EcmClientMaskFieldId; }
            set { DAO.EcmClientMaskFieldId = value; }

        }
    }
}
