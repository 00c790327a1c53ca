/*
 * Stores one static text label placed on a client mask grid. maskRow and maskColumn give the cell
 * and colspan the span, and the remaining properties carry the text and its formatting. Every
 * property passes straight through to the DAO, and the class has no lookups or caches of its own.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskLabel : EcmControl<EcmClientMaskLabelDao, EcmClientMaskLabel>
    {
        public EcmClientMaskLabel(EcmContext context, EcmClientMaskLabelDao dao) : base(context, dao) { }
        public EcmClientMaskLabel(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskLabelDaoInstance()) { }

        public override long Id {
            get   { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public long remoteId { get => DAO.remoteId; set { DAO.remoteId = value; } }

        /// <summary>
        /// No bounds are checked on maskRow, maskColumn or colspan, so a zero or negative value is
        /// kept as given.
        /// </summary>
        [SOAP]
        public int maskRow
        {
            get { return DAO.maskRow; }
            set { DAO.maskRow = value; }
        }

        [SOAP]
        public int maskColumn
        {
            get { return DAO.maskColumn; }
            set { DAO.maskColumn = value; }
        }

        [SOAP]
        public int colspan
        {
            get { return DAO.colspan; }
            set { DAO.colspan = value; }
        }

        [SOAP]
        public string label
        {
            get { return DAO.label; }
            set { DAO.label = value; }
        }

        [SOAP]
        public string textAlign
        {
            get { return DAO.textAlign; }
            set { DAO.textAlign = value; }
        }

        [SOAP]
        public bool bold
        {
            get { return DAO.bold; }
            set { DAO.bold = value; }
        }

        [SOAP]
        public bool underline
        {
            get { return DAO.underline; }
            set { DAO.underline = value; }
        }

        [SOAP]
        public bool italic
        {
            get { return DAO.italic; }
            set { DAO.italic = value; }
        }

        /// <summary>
        /// fontSize and fontColor are stored as the DAO holds them; this class does not parse or
        /// validate the colour string.
        /// </summary>
        [SOAP]
        public int fontSize
        {
            get { return DAO.fontSize; }
            set { DAO.fontSize = value; }
        }

        [SOAP]
        public string fontColor
        {
            get { return DAO.fontColor; }
            set { DAO.fontColor = value; }
        }

        /// <summary>
        /// Parent link to the owning client mask, used as the [SOAPParent] key.
        /// </summary>
        [SOAPParent]
        public long EcmClientMaskId
        {
            get { return DAO.EcmClientMaskId; }
            set { DAO.EcmClientMaskId = value; }
        }
    }
}
