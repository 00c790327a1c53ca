/*
 * Holds the settings of one separator on a client mask as properties that read and write the DAO
 * directly: layout row, label display, minimize behaviour, alignment, visibility and three colors.
 * The SOAPParent property EcmClientMaskId ties it to its mask. Rule conditions reach a separator
 * through CompareSeparator, which passes compareSeparatorId to QueryByRemoteId.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskSeparator : EcmControl<EcmClientMaskSeparatorDao, EcmClientMaskSeparator>
    {
        public EcmClientMaskSeparator(EcmContext context, EcmClientMaskSeparatorDao dao) : base(context, dao) { }
        public EcmClientMaskSeparator(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskSeparatorDaoInstance()) { }

        /// <summary>
        /// Id and remoteId are separate DAO fields, so setting one leaves the other unchanged.
        /// </summary>
        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        [SOAP]
        public string label { get { return DAO.label; } set { DAO.label = value; } }
        [SOAP]
        public int maskRow { get { return DAO.maskRow; } set { DAO.maskRow = value; } }
        [SOAP]
        public bool showLabel { get { return DAO.showLabel; } set { DAO.showLabel = value; } }
        [SOAP]
        public bool allowMinimize { get { return DAO.allowMinimize; } set { DAO.allowMinimize = value; } }
        /// <summary>
        /// startMinimized and allowMinimize are stored independently, and nothing here requires a
        /// separator that starts minimized to also allow minimizing.
        /// </summary>
        [SOAP]
        public bool startMinimized { get { return DAO.startMinimized; } set { DAO.startMinimized = value; } }
        [SOAP]
        public string textAlign { get { return DAO.textAlign; } set { DAO.textAlign = value; } }
        [SOAP]
        public bool hidden { get { return DAO.hidden; } set { DAO.hidden = value; } }
        [SOAP]
        public string color { get { return DAO.color; } set { DAO.color = value; } }
        [SOAP]
        public string cellColor { get { return DAO.cellColor; } set { DAO.cellColor = value; } }
        [SOAP]
        public string separatorColor { get { return DAO.separatorColor; } set { DAO.separatorColor = value; } }


        [SOAPParent]
        public long EcmClientMaskId { get { return DAO.EcmClientMaskId; } set { DAO.EcmClientMaskId = value; } }
    }
}
