/*
 * Stores one print template attached to a client mask: a label, a file name, the template content
 * as a string in data, and an md5sum string beside it. All properties pass through to the DAO, and
 * the class never computes or compares the checksum itself.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskPrintTemplate : EcmControl<EcmClientMaskPrintTemplateDao, EcmClientMaskPrintTemplate>
    {
        public EcmClientMaskPrintTemplate(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskPrintTemplateDaoInstance()) { }
        public EcmClientMaskPrintTemplate(EcmContext context, EcmClientMaskPrintTemplateDao dao) : base(context, dao) { }

        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        [SOAP]
        public string label
        {
            get { return DAO.label; }
            set { DAO.label = value; }
        }

        [SOAP]
        public string fileName
        {
            get { return DAO.fileName; }
            set { DAO.fileName = value; }
        }

        [SOAP]
        public string data
        {
            get { return DAO.data; }
            set { DAO.data = value; }
        }

        /// <summary>
        /// md5sum is not checked against data here, so keeping the two consistent is left to
        /// whoever sets them.
        /// </summary>
        [SOAP]
        public string md5sum
        {
            get { return DAO.md5sum; }
            set { DAO.md5sum = value; }
        }

        [SOAPParent]
        public long EcmClientMaskId
        {
            get { return DAO.EcmClientMaskId; }
            set { DAO.EcmClientMaskId = value; }
        }
    }
}
