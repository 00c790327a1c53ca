/*
 * Stores one action of a client-mask rule by forwarding each property to its DAO record, with
 * SOAP-marked members and a SOAPParent id linking it to its rule. The id fields hold remote ids of
 * fields, tables, masks, labels, separators and buttons, which the lazy lookup properties turn
 * into objects on demand. IsReversible sorts the action type into reversible or not, and
 * EcmClientMaskRule.IsConstraint builds on that. For SETVALUEFROMNST actions, ForeignFieldLookup
 * joins the source field's constraints with the action's own into one filter and queries the
 * source table, offline first and then online.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelriVex.DAO;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using static SelriVex.WebService.WebServiceRequests;
using static System.String;

namespace SelriVex.Control {
    /// <summary>
    /// This table is used to store action rules for client mask rules.
    /// </summary>
    public class EcmClientMaskRuleAction : EcmControl<EcmClientMaskRuleActionDao, EcmClientMaskRuleAction> {
        /// <summary>
        /// Type names compared by IsReversible without regard to case, but by ForeignFieldLookup
        /// with exact case.
        /// </summary>
        public const string TYPE_ALERT = "ALERT";
        /// <summary>
        /// Of this group, SETMANDATORY, HIDEFIELD, HIDEBUTTON, HIDEFIELDROW and DISABLEFIELD are in
        /// the IsReversible list. SETVALUE and SETVALUEFROMNST are not, and SETVALUEFROMNST is the
        /// only type ForeignFieldLookup accepts.
        /// </summary>
        public const string TYPE_SETVALUE = "SETVALUE";
        public const string TYPE_SETVALUEFROMNST = "SETVALUEFROMNST";
        public const string TYPE_SETMANDATORY = "SETMANDATORY";
        public const string TYPE_HIDEFIELD = "HIDEFIELD";
        public const string TYPE_HIDEBUTTON = "HIDEBUTTON";
        public const string TYPE_HIDEFIELDROW = "HIDEFIELDROW";
        public const string TYPE_DISABLEFIELD = "DISABLEFIELD";

        /// <summary>
        /// Reversible in this group: HIDEEMBEDDED, SETCOLOR, DISABLEFORM, SETERROR, SETBORDERCOLOR,
        /// SETCELLCOLOR and SETLABELCOLOR. The section show, hide, open and close types,
        /// OPENEMBEDDED, CLOSEEMBEDDED, SETLABEL and CLEARFIELD are not in the IsReversible list.
        /// </summary>
        public const string TYPE_SHOWSECTION = "SHOWSECTION";
        public const string TYPE_HIDESECTION = "HIDESECTION";
        public const string TYPE_OPENSECTION = "OPENSECTION";
        public const string TYPE_CLOSESECTION = "CLOSESECTION";
        public const string TYPE_HIDEEMBEDDED = "HIDEEMBEDDED";
        public const string TYPE_OPENEMBEDDED = "OPENEMBEDDED";
        public const string TYPE_CLOSEEMBEDDED = "CLOSEEMBEDDED";
        public const string TYPE_SETCOLOR = "SETCOLOR";
        public const string TYPE_DISABLEFORM = "DISABLEFORM";
        public const string TYPE_SETLABEL = "SETLABEL";
        public const string TYPE_SETERROR = "SETERROR";
        public const string TYPE_SETBORDERCOLOR = "SETBORDERCOLOR";
        public const string TYPE_CLEARFIELD = "CLEARFIELD";
        public const string TYPE_SETCELLCOLOR = "SETCELLCOLOR";
        public const string TYPE_SETLABELCOLOR = "SETLABELCOLOR";

        /// <summary>
        /// Reversible in this group: DISABLEELEMENTSTATEACTIONS, DISABLESECTION, HIDELABEL,
        /// SHOWHINT and DISABLEUPLOAD. The item close and save types, FOCUSFIELD, the document
        /// creation types, HIGHLIGHT and UPDATECHECKLIST are not, so a rule made only of these
        /// never counts as a constraint.
        /// </summary>
        public const string TYPE_CLOSEITEM = "CLOSEITEM";
        public const string TYPE_SAVEITEM = "SAVEITEM";
        public const string TYPE_SAVEITEMNEXT = "SAVEITEMNEXT";
        public const string TYPE_SAVEITEMCLOSE = "SAVEITEMCLOSE";
        public const string TYPE_DISABLEELEMENTSTATEACTIONS = "DISABLEELEMENTSTATEACTIONS";
        public const string TYPE_DISABLESECTION = "DISABLESECTION";
        public const string TYPE_HIDELABEL = "HIDELABEL";
        public const string TYPE_SHOWHINT = "SHOWHINT";
        public const string TYPE_FOCUSFIELD = "FOCUSFIELD";
        public const string TYPE_CREATEDOCUMENT = "CREATEDOCUMENT";
        public const string TYPE_CREATEDOCUMENTWITHFILE = "CREATEDOCUMENTWITHFILE";
        public const string TYPE_CREATEDOCUMENTWITHFILES = "CREATEDOCUMENTWITHFILES";
        public const string TYPE_CREATEDOCUMENTWITHPHOTO = "CREATEDOCUMENTWITHPHOTO";
        public const string TYPE_CREATEDOCUMENTWITHPHOTOS = "CREATEDOCUMENTWITHPHOTOS";
        public const string TYPE_HIGHLIGHT = "HIGHLIGHT";
        public const string TYPE_DISABLEUPLOAD = "DISABLEUPLOAD";
        public const string TYPE_UPDATECHECKLIST = "UPDATECHECKLIST";

        /// <summary>
        /// Wraps a record already read from storage; the other constructor asks the context's DAO
        /// provider for a new DAO instance instead.
        /// </summary>
        public EcmClientMaskRuleAction(Context.EcmContext context, EcmClientMaskRuleActionDao dao) : base(context, dao) { }

        public EcmClientMaskRuleAction(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskRuleActionDaoInstance()) { }

        /// <summary>
        /// Local id; Constraints passes it to QueryByParent to load this action's constraints,
        /// while the other id fields in this class hold remote ids.
        /// </summary>
        public override long Id {
            get => DAO.id;
            set => DAO.id = value;
        }

        /// <summary>
        /// Server-side id of this action, shown by ToString; the lookup properties below resolve
        /// other records by their remote ids in the same way.
        /// </summary>
        [SOAP]
        public long remoteId {
            get => DAO.remoteId;
            set => DAO.remoteId = value;
        }

        /// <summary>
        /// Text matching one of the TYPE_ constants; IsReversible and ForeignFieldLookup both read
        /// it, and which target id below is meaningful follows from it.
        /// </summary>
        [SOAP]
        public string type {
            get => DAO.type;
            set => DAO.type = value;
        }

        /// <summary>
        /// sourceTableId and sourceFieldId are remote ids read by SourceTable and SourceField, the
        /// table that ForeignFieldLookup queries and the field whose constraints it filters with.
        /// </summary>
        [SOAP]
        public long sourceTableId {
            get => DAO.sourceTableId;
            set => DAO.sourceTableId = value;
        }

        [SOAP]
        public long sourceFieldId {
            get => DAO.sourceFieldId;
            set => DAO.sourceFieldId = value;
        }

        [SOAP]
        public long targetFieldId {
            get => DAO.targetFieldId;
            set => DAO.targetFieldId = value;
        }

        [SOAP]
        public long targetMaskId {
            get => DAO.targetMaskId;
            set => DAO.targetMaskId = value;
        }

        [SOAP]
        public long targetLabelId {
            get => DAO.targetLabelId;
            set => DAO.targetLabelId = value;
        }

        [SOAP]
        public long targetSeparatorId {
            get => DAO.targetSeparatorId;
            set => DAO.targetSeparatorId = value;
        }

        [SOAP]
        public long targetButtonId {
            get => DAO.targetButtonId;
            set => DAO.targetButtonId = value;
        }

        [SOAP]
        public string value {
            get => DAO.value;
            set => DAO.value = value;
        }

        /// <summary>
        /// alertTitle, alertIcon, alertIconColor, alertWidth and priority are stored and sent with
        /// the action but not read anywhere in this class.
        /// </summary>
        [SOAP]
        public string alertTitle {
            get => DAO.alertTitle;
            set => DAO.alertTitle = value;
        }

        [SOAP]
        public string alertIcon {
            get => DAO.alertIcon;
            set => DAO.alertIcon = value;
        }

        [SOAP]
        public string alertIconColor {
            get => DAO.alertIconColor;
            set => DAO.alertIconColor = value;
        }

        [SOAP]
        public int alertWidth {
            get => DAO.alertWidth;
            set => DAO.alertWidth = value;
        }

        [SOAP]
        public int priority {
            get => DAO.priority;
            set => DAO.priority = value;
        }

        /// <summary>
        /// Local id of the owning rule, marked SOAPParent so the action is tied to its rule rather
        /// than sent as a plain field.
        /// </summary>
        [SOAPParent]
        public long EcmClientMaskRuleId {
            get => DAO.EcmClientMaskRuleId;
            set => DAO.EcmClientMaskRuleId = value;
        }

        /// <summary>
        /// Loaded from storage once and cached, like the rule's conditions and actions.
        /// </summary>
        private List<EcmClientMaskRuleActionConstraint> constraints;
        [SOAP("constraints")]
        public List<EcmClientMaskRuleActionConstraint> Constraints {
            // Callers get this same list object each time, so adding to or removing from it
            // changes what later ForeignFieldLookup calls on this object filter with.
            get {
                if (this.constraints == null) {
                    this.constraints = EcmClientMaskRuleActionConstraint.QueryByParent(Context, DAO.id).ToList();
                }

                return this.constraints;
            }
        }

        /// <summary>
        /// Each lookup below resolves a remote id on first use and caches the result, including a
        /// null result, which is queried again on the next access.
        /// </summary>
        [CACHE]
        private EcmFieldDefinition sourceField;
        /// <summary>
        /// Because of the ?? test, a sourceFieldId with no matching field runs the query again on
        /// every access, while a found field is queried only once.
        /// </summary>
        public EcmFieldDefinition SourceField =>
            this.sourceField ?? (this.sourceField = EcmFieldDefinition.QueryByRemoteId(Context, this.sourceFieldId));

        [CACHE]
        private EcmIndexDefinition sourceTable;
        public EcmIndexDefinition SourceTable =>
            this.sourceTable ?? (this.sourceTable = EcmIndexDefinition.QueryByRemoteId(this.Context, this.sourceTableId));

        [CACHE]
        private EcmFieldDefinition targetField;
        public EcmFieldDefinition TargetField =>
            this.targetField ?? (this.targetField = EcmFieldDefinition.QueryByRemoteId(Context, this.targetFieldId));

        [CACHE]
        private EcmClientMask targetMask;
        /// <summary>
        /// Uses the same targetMaskId as TargetEmbeddedMask; which one applies depends on the
        /// action type.
        /// </summary>
        public EcmClientMask TargetMask => this.targetMask ?? (this.targetMask = EcmClientMask.QueryByRemoteId(Context, this.targetMaskId));

        /// <summary>
        /// Reads the same targetMaskId as TargetMask but through the embedded-mask query; each
        /// property keeps its own cache, so reading one does not fill the other.
        /// </summary>
        [CACHE]
        private EcmEmbeddedClientMask targetEmbeddedMask;
        public EcmEmbeddedClientMask TargetEmbeddedMask => this.targetEmbeddedMask ?? (this.targetEmbeddedMask = EcmEmbeddedClientMask.QueryByRemoteId(Context, this.targetMaskId));

        [CACHE]
        private EcmClientMaskLabel targetLabel;
        public EcmClientMaskLabel TargetLabel => this.targetLabel ?? (this.targetLabel = EcmClientMaskLabel.QueryByRemoteId(Context, this.targetLabelId));

        [CACHE]
        private EcmClientMaskSeparator targetSeparator;
        public EcmClientMaskSeparator TargetSeparator => this.targetSeparator ?? (this.targetSeparator = EcmClientMaskSeparator.QueryByRemoteId(Context, this.targetSeparatorId));

        [CACHE]
        private EcmClientMaskButton targetButton;
        public EcmClientMaskButton TargetButton => this.targetButton ?? (this.targetButton = EcmClientMaskButton.QueryByRemoteId(Context, this.targetButtonId));

        /// <summary>
        /// Actions whose visual or state effect can be undone; a rule holding any of these counts
        /// as a constraint. Comparison ignores case.
        /// </summary>
        public bool IsReversible => this.type.EqualsAnyOfCaseInsensitive(TYPE_DISABLEELEMENTSTATEACTIONS,
            TYPE_DISABLEFIELD,
            TYPE_DISABLEFORM,
            TYPE_DISABLESECTION,
            TYPE_DISABLEUPLOAD,
            TYPE_HIDEEMBEDDED,
            TYPE_SETBORDERCOLOR,
            TYPE_SETCELLCOLOR,
            TYPE_SETCOLOR,
            TYPE_SETERROR,
            TYPE_SETLABELCOLOR,
            TYPE_SETMANDATORY,
            TYPE_SHOWHINT,
            TYPE_HIDEBUTTON,
            TYPE_HIDEFIELD,
            TYPE_HIDEFIELDROW,
            TYPE_HIDELABEL);

        /// <summary>
        /// Only valid for SETVALUEFROMNST actions and throws otherwise. The check is case
        /// sensitive, unlike IsReversible.
        /// </summary>
        public async Task<List<Entry>> ForeignFieldLookup(IFieldDataProvider data, IPlaceholderContext placeholderContext, bool applyOfflineFitlers) {

            // Checked before SourceField, Constraints or SourceTable are touched, so a wrong type
            // throws without running any query.
            if (this.type != TYPE_SETVALUEFROMNST) {
                throw new System.ArgumentOutOfRangeException(nameof(type), "type must be " + TYPE_SETVALUEFROMNST);
            }

            // Combines the source field's own constraints with this action's constraints, so a row
            // must satisfy both sets.
            var filterGroup = EcmClientFilterGroup.And(EcmClientFilterGroup.FromFieldDefinitionConstraints(this.SourceField.Constraints, data),
                                                       EcmClientFilterGroup.FromRuleActionConstraints(this.Constraints, data));

            // Placeholders are resolved on each call, so the offline and online queries both see
            // the current placeholder values. Results are capped at 50 rows.
            async Task<List<Entry>> querier(bool queryOnline) {
                // With no placeholder context the combined group is passed as built; otherwise
                // SolveDeep is applied to it, and the same placeholder context is used for both
                // the offline and the online call.
                return await this.SourceTable.Query((placeholderContext == null) ? filterGroup : PlaceholderSolver.SolveDeep(filterGroup, placeholderContext),
                                                    (List<EcmFieldDefinition>)null, queryOnline, 0, 50, applyOfflineFitlers);
            }

            // Offline first; the online query runs only when offline finds nothing. An offline
            // hit, even a partial one, is returned without asking the server.
            var results = await querier(false);

            // Example: offline returns 3 rows, so those 3 are returned; offline returns none, so
            // the online result is returned as is, even when it is empty too.
            return results.Any() ? results : await querier(true);
        }

        /// <summary>
        /// Example output for remoteId 42 and type ALERT: "[42] ALERT".
        /// </summary>
        public override string ToString() {
            // Uses remoteId, not the local Id, so two actions with the same remote id and type
            // print the same text.
            return $"[{this.remoteId}] {this.type}";
        }
    }
}
