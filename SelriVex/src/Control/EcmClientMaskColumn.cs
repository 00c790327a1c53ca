/*
 * Wraps an EcmClientMaskColumnDao so that one column can serve both as an IQueryColumn and as an
 * IFieldActionProvider. Stored settings pass straight through to the DAO. The field definition
 * behind the column is looked up by ecmFieldId through EcmFieldDefinition.QueryByRemoteId and
 * cached on first use. The interface members turn the stored flags into what callers read: the
 * label can fall back to the field's name, and the field action type is the column's type string.
 */
using SelriVex.Actions;
using SelriVex.DAO;
using SelriVex.Tools;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskColumn : EcmControl<EcmClientMaskColumnDao, EcmClientMaskColumn>, IQueryColumn, IFieldActionProvider
    {
        /// <summary>
        /// Cache behind Field; empty until the first read and not cleared when ecmFieldId is
        /// changed later.
        /// </summary>
        private EcmFieldDefinition field;

        public EcmClientMaskColumn(Context.EcmContext context, EcmClientMaskColumnDao dao) : base(context, dao)
        {
        }
        public EcmClientMaskColumn(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskColumnDaoInstance())
        {
        }

        /// <summary>
        /// Here the local Id carries the SOAP tag along with remoteId.
        /// </summary>
        [SOAP] public override long Id { get => DAO.id; set => DAO.id = value; }
        [SOAP] public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        [SOAP] public long ecmFieldId { get => DAO.ecmFieldId; set => DAO.ecmFieldId = value; }
        [SOAP] public int width { get => DAO.width; set => DAO.width = value; }
        [SOAP] public int position { get => DAO.position; set => DAO.position = value; }
        [SOAP] public string textAlign { get => DAO.textAlign; set => DAO.textAlign = value; }
        [SOAP] public string label { get => DAO.label; set => DAO.label = value; }
        [SOAP] public bool wrapLine { get => DAO.wrapLine; set => DAO.wrapLine = value; }
        [SOAP] public bool collapsible { get => DAO.collapsible; set => DAO.collapsible = value; }
        [SOAP] public bool translate { get => DAO.translate; set => DAO.translate = value; }
        [SOAP] public string type { get => DAO.type; set => DAO.type = value; }
        [SOAP] public bool showLabel { get => DAO.showLabel; set => DAO.showLabel = value; }
        [SOAP] public string unit { get => DAO.unit; set => DAO.unit = value; }
        [SOAP] public bool hideIfEmpty { get => DAO.hideIfEmpty; set => DAO.hideIfEmpty = value; }
        [SOAP] public bool hideIfUnique { get => DAO.hideIfUnique; set => DAO.hideIfUnique = value; }
        [SOAP] public bool hideIfEmbedded { get => DAO.hideIfEmbedded; set => DAO.hideIfEmbedded = value; }
        [SOAP] public bool visible { get => DAO.visible; set => DAO.visible = value; }
        [SOAPParent] public long EcmMaskId { get => DAO.ecmMaskId; set => DAO.ecmMaskId = value; }

        /// <summary>
        /// A null lookup result is not stored, so each read of Field repeats the query until a
        /// definition is found.
        /// </summary>
        public EcmFieldDefinition Field => field ?? (field = EcmFieldDefinition.QueryByRemoteId(Context, ecmFieldId));

        public bool ShowEmpty => !hideIfEmpty;
        public bool ShowEmbedded => !hideIfEmbedded;
        /// <summary>
        /// With showLabel false the stored label is ignored and Field.name is shown; for example,
        /// label "Qty" with showLabel false displays the field definition's name instead.
        /// </summary>
        string IQueryColumn.Label => showLabel ? label : Field.name;
        bool IQueryColumn.Visible => visible;
        string IQueryColumn.TextAlign => textAlign;
        bool IQueryColumn.ShowLabel => showLabel;
        string IQueryColumn.Unit => unit;
        EcmFieldDefinition IFieldActionProvider.Field => Field;
        string IFieldActionProvider.FieldActionType => type;

        public override string ToString()
        {
            // Field.name is read without a null check, so the field definition must resolve for
            // this to return.
            return "EcmClientMaskColumn: " + Field.name;
        }
    }
}
