/*
 * Wraps an EcmClientMaskButtonDao as a control object. Every property reads and writes the
 * matching DAO field directly, so the wrapper keeps no values of its own beyond what the base
 * EcmControl holds. Most properties carry the SOAP attribute from WebServiceRequests. The link to
 * the owning mask carries SOAPParent instead. Layout values (row, column, span, width), appearance
 * strings and the action settings all sit side by side on the same DAO.
 */
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskButton : EcmControl<EcmClientMaskButtonDao, EcmClientMaskButton>
    {
        /// <summary>
        /// Takes a new DAO from the context's DaoProvider; the second constructor wraps a DAO the
        /// caller already has.
        /// </summary>
        public EcmClientMaskButton(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskButtonDaoInstance())
        {
        }

        public EcmClientMaskButton(Context.EcmContext context, EcmClientMaskButtonDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// The local Id is overridden without the SOAP tag, unlike remoteId below, so the two ids
        /// stay separate DAO fields.
        /// </summary>
        public override long Id { get => DAO.id; set => DAO.id = value; }
        [SOAP] public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        [SOAP] public int maskRow { get => DAO.maskRow; set => DAO.maskRow = value; }
        [SOAP] public int maskColumn { get => DAO.maskColumn; set => DAO.maskColumn = value; }
        [SOAP] public int width { get => DAO.width; set => DAO.width = value; }
        [SOAP] public string widthUnity { get => DAO.widthUnity; set => DAO.widthUnity = value; }
        [SOAP] public string textAlign { get => DAO.textAlign; set => DAO.textAlign = value; }
        [SOAP] public string fieldAlign { get => DAO.fieldAlign; set => DAO.fieldAlign = value; }
        [SOAP] public string label { get => DAO.label; set => DAO.label = value; }
        [SOAP] public string hint { get => DAO.hint; set => DAO.hint = value; }
        [SOAP] public int colspan { get => DAO.colspan; set => DAO.colspan = value; }
        [SOAP] public int rowspan { get => DAO.rowspan; set => DAO.rowspan = value; }
        [SOAP] public string iconCss { get => DAO.iconCss; set => DAO.iconCss = value; }
        [SOAP] public string iconColor { get => DAO.iconColor; set => DAO.iconColor = value; }
        [SOAP] public string cellColor { get => DAO.cellColor; set => DAO.cellColor = value; }
        [SOAP] public string iconPosition { get => DAO.iconPosition; set => DAO.iconPosition = value; }
        [SOAP] public string actionType { get => DAO.actionType; set => DAO.actionType = value; }
        [SOAP] public string targetElementAction { get => DAO.targetElementAction; set => DAO.targetElementAction = value; }
        [SOAP] public bool multiline { get => DAO.multiline; set => DAO.multiline = value; }
        /// <summary>
        /// Tagged SOAPParent rather than SOAP; it is the only property here that holds another
        /// object's id.
        /// </summary>
        [SOAPParent] public long EcmClientMaskId { get => DAO.EcmClientMaskId; set => DAO.EcmClientMaskId = value; }
    }
}
