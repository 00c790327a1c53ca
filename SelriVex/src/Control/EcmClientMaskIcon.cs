/*
 * Describes one icon shown on a client mask, placed in the cell given by rowPos and colPos. The
 * icon and its colour each come as a fixed value (icon, color), a field id (iconFieldId,
 * colorFieldId) and a source string (iconSource, colorSource). This class only stores these values
 * and does not choose between them. All properties read and write the DAO directly.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskIcon : EcmControl<EcmClientMaskIconDao, EcmClientMaskIcon>
    {
        public EcmClientMaskIcon(EcmContext context, EcmClientMaskIconDao dao) : base(context, dao) { }
        public EcmClientMaskIcon(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskIconDaoInstance()) { }

        /// <summary>
        /// Id maps to the DAO's local id, which is separate from remoteId below.
        /// </summary>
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
        public string title
        {
            get { return DAO.title; }
            set { DAO.title = value; }
        }

        [SOAP]
        public string iconSource
        {
            get { return DAO.iconSource; }
            set { DAO.iconSource = value; }
        }

        [SOAP]
        public long iconFieldId
        {
            get { return DAO.iconFieldId; }
            set { DAO.iconFieldId = value; }
        }

        [SOAP]
        public string icon
        {
            get { return DAO.icon; }
            set { DAO.icon = value; }
        }

        [SOAP]
        public string colorSource
        {
            get { return DAO.colorSource; }
            set { DAO.colorSource = value; }
        }

        [SOAP]
        public long colorFieldId
        {
            get { return DAO.colorFieldId; }
            set { DAO.colorFieldId = value; }
        }

        [SOAP]
        public string color
        {
            get { return DAO.color; }
            set { DAO.color = value; }
        }

        /// <summary>
        /// rowPos and colPos are stored as given, with no range check.
        /// </summary>
        [SOAP]
        public int rowPos
        {
            get { return DAO.rowPos; }
            set { DAO.rowPos = value; }
        }

        [SOAP]
        public int colPos
        {
            get { return DAO.colPos; }
            set { DAO.colPos = value; }
        }

        /// <summary>
        /// Stored flag only; nothing in this class acts on overwriteContent.
        /// </summary>
        [SOAP]
        public bool overwriteContent
        {
            get { return DAO.overwriteContent; }
            set { DAO.overwriteContent = value; }
        }

        /// <summary>
        /// Ties the icon to its client mask by id and is tagged [SOAPParent].
        /// </summary>
        [SOAPParent]
        public long EcmClientMaskId
        {
            get { return DAO.EcmClientMaskId; }
            set { DAO.EcmClientMaskId = value; }
        }
    }
}
