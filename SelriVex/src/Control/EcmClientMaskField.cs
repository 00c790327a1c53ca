/*
 * Wraps an EcmClientMaskFieldDao for a field placed on a mask, passing its layout, validation and
 * lookup settings straight through to the DAO. Four child lists (validation conditions, field
 * columns, constraints, auto-fills) are fetched by the local DAO id on first read and cached.
 * Three field definitions are fetched by remote id the same way. MakeEditorField derives a copy
 * with its restrictions relaxed. The computed flags combine stored settings with the linked
 * EcmField definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelriVex.Actions;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskField : EcmControl<EcmClientMaskFieldDao, EcmClientMaskField>, IFieldActionProvider
    {
        private List<EcmClientMaskFieldValidationCondition> validationConditions;
        private List<EcmClientMaskFieldColumn> fieldColumns;
        private List<EcmClientMaskFieldConstraint> fieldConstraints;
        private List<EcmClientMaskFieldAutoFill> autoFills;
        /// <summary>
        /// Set only by MakeEditorField; when true, IsMulti reports false whatever the definition
        /// says, which lets IsLookup succeed on a multi-valued field.
        /// </summary>
        private bool ignoreMulti;
        private EcmClientMask ecmClientMask;
        /// <summary>
        /// Definition caches; a null lookup result is not kept, so the query repeats on the next
        /// read.
        /// </summary>
        private EcmFieldDefinition ecmField;
        private EcmFieldDefinition nstSortField;
        private EcmFieldDefinition selectButtonDisplayField;

        public EcmClientMaskField(Context.EcmContext context, EcmClientMaskFieldDao dao) : base(context, dao)
        {
        }
        public EcmClientMaskField(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskFieldDaoInstance())
        {
        }

        public override long Id { get=> DAO.id; set=>DAO.id=value; }
        [SOAP] public long remoteId { get=> DAO.remoteId; set=>DAO.remoteId=value; }
        [SOAP] public long separatorId { get=> DAO.separatorId; set=>DAO.separatorId=value; }
        [SOAP] public int maskRow { get=> DAO.maskRow; set=>DAO.maskRow=value; }
        [SOAP] public int maskColumn { get=> DAO.maskColumn; set=>DAO.maskColumn=value; }
        [SOAP] public int colspan { get => DAO.colspan; set=>DAO.colspan=value; }
        [SOAP] public int textAreaColumns { get => DAO.textAreaColumns; set=>DAO.textAreaColumns=value; }
        [SOAP] public bool disabled { get=> DAO.disabled; set=>DAO.disabled=value; }
        [SOAP] public bool autoComplete { get=> DAO.autoComplete; set=>DAO.autoComplete=value; }
        [SOAP] public bool hybridMode { get => DAO.hybridMode; set => DAO.hybridMode = value; }
        [SOAP] public bool required { get => DAO.required; set => DAO.required = value; }
        [SOAP] public bool checkAgainstNst { get => DAO.checkAgainstNst; set=>DAO.checkAgainstNst=value; }
        [SOAP] public bool showSelectButtons { get => DAO.showSelectButtons; set=>DAO.showSelectButtons=value; }
        [SOAP] public long selectButtonDisplayFieldId { get => DAO.selectButtonDisplayFieldId; set=>DAO.selectButtonDisplayFieldId=value; }
        [SOAP] public string selectButtonOrientation { get => DAO.selectButtonOrientation; set=>DAO.selectButtonOrientation=value; }
        [SOAP] public long ecmFieldId { get=>DAO.ecmFieldId; set=>DAO.ecmFieldId=value; }
        [SOAP] public string defaultValue { get=>DAO.defaultValue; set=>DAO.defaultValue=value; }
        [SOAP] public string label { get=>DAO.label;set=>DAO.label=value; }
        [SOAP] public string type { get => DAO.type; set => DAO.type = value; }
        [SOAP] public int htmlMaxHeight { get => DAO.htmlMaxHeight; set => DAO.htmlMaxHeight = value; }
        [SOAP] public string unit { get => DAO.unit; set=>DAO.unit=value; }
        [SOAP] public bool translate { get => DAO.translate; set=>DAO.translate =value; }
        [SOAP] public bool allowClone { get => DAO.allowClone; set=>DAO.allowClone = value; }
        [SOAP] public string textAlign { get => DAO.textAlign; set => DAO.textAlign = value; }
        [SOAP] public string hint { get=>DAO.hint; set=>DAO.hint=value; }
        [SOAP] public string placeholder { get=>DAO.placeholder; set=>DAO.placeholder=value; }
        [SOAP] public string cellColor { get=> DAO.cellColor; set=>DAO.cellColor=value; }
        [SOAP] public bool formatAsLabel { get=>DAO.formatAsLabel; set=>DAO.formatAsLabel=value; }
        [SOAP] public bool validate { get=>DAO.validate; set=>DAO.validate=value; }
        [SOAP] public string allowedSigns { get=>DAO.allowedSigns; set=>DAO.allowedSigns=value; }
        [SOAP] public int minLength { get=>DAO.minLength; set=>DAO.minLength=value; }
        [SOAP] public int maxLength { get=>DAO.maxLength; set=>DAO.maxLength=value; }
        [SOAP] public bool allowUpperCharacters { get=> DAO.allowUpperCharacters; set=>DAO.allowUpperCharacters=value; }
        [SOAP] public bool allowLowerCharacters { get=>DAO.allowLowerCharacters; set=>DAO.allowLowerCharacters=value; }
        [SOAP] public bool allowNumbers { get=>DAO.allowNumbers; set=>DAO.allowNumbers=value; }
        [SOAP] public bool allowWhitespaces { get=> DAO.allowWhitespaces; set=>DAO.allowWhitespaces=value; }
        [SOAP] public long nstSortFieldId { get=>DAO.nstSortFieldId; set=>DAO.nstSortFieldId=value; }
        [SOAP] public string nstSortDirection { get=>DAO.nstSortDirection; set=>DAO.nstSortDirection=value; }
        [SOAPParent] public long EcmClientMaskId { get=> DAO.EcmClientMaskId; set =>DAO.EcmClientMaskId=value; }

        /// <summary>
        /// Each child list is queried once by the local DAO id and then reused; the cached list is
        /// not refreshed afterwards.
        /// </summary>
        [SOAP("ValidationConditions")]
        public List<EcmClientMaskFieldValidationCondition> ValidationConditions => validationConditions ??
            (validationConditions = EcmClientMaskFieldValidationCondition.QueryByParent(Context, DAO.id).ToList());

        [SOAP("fieldColumns")]
        public List<EcmClientMaskFieldColumn> FieldColumns => fieldColumns ??
            (fieldColumns = EcmClientMaskFieldColumn.QueryByParent(Context, DAO.id).ToList());

        [SOAP("fieldConstraints")]
        public List<EcmClientMaskFieldConstraint> FieldConstraints
        {
            get => fieldConstraints ??
                (fieldConstraints = EcmClientMaskFieldConstraint.QueryByParent(Context, DAO.id).ToList());
            // The protected setter lets MakeEditorField give the copy the source's constraints
            // instead of ones queried by the copy's own id.
            protected set => fieldConstraints = value;
        }

        [SOAP("autoFills")]
        public List<EcmClientMaskFieldAutoFill> AutoFills => autoFills ??
            (autoFills = EcmClientMaskFieldAutoFill.QueryByParent(Context, DAO.id).ToList());

        /// <summary>
        /// Builds a field on a fresh DAO from the context and copies only some settings: Id, hint,
        /// placeholder, validation, select-button and NST sort settings keep the new DAO's values.
        /// </summary>
        public EcmClientMaskField MakeEditorField(bool nstCheck = false)
        {
            // disabled and required are forced false. checkAgainstNst survives only when both the
            // source flag and nstCheck are true, so the default nstCheck of false always clears
            // it. ignoreMulti makes IsMulti false. FieldConstraints.ToList() gives the copy a new
            // list holding the same constraint objects.
            return new EcmClientMaskField(Context)
            {
                allowClone = allowClone,
                checkAgainstNst = checkAgainstNst & nstCheck,
                autoComplete = autoComplete,
                colspan = colspan,
                defaultValue = defaultValue,
                disabled= false,
                label = label,
                separatorId = separatorId,
                maskColumn = maskColumn,
                maskRow = maskRow,
                remoteId = remoteId,
                required = false,
                textAlign = textAlign,
                textAreaColumns = textAreaColumns,
                translate = translate,
                type = type,
                ecmFieldId = ecmFieldId,
                unit = unit,
                htmlMaxHeight = htmlMaxHeight,
                EcmClientMaskId = EcmClientMaskId,
                ignoreMulti = true,
                FieldConstraints = FieldConstraints.ToList()  // Copy
            };
        }

        /// <summary>
        /// A null EcmField counts as not hard-linked through the == true test, leaving
        /// checkAgainstNst as the only way to get true.
        /// </summary>
        public bool LookupValuesOnly => checkAgainstNst || EcmField?.isHardLinked == true;
        /// <summary>
        /// A multi field is never a lookup unless ignoreMulti is set; a missing definition or
        /// LookupField also gives false.
        /// </summary>
        public bool IsLookup => !IsMulti && EcmField?.LookupField != null;
        /// <summary>
        /// Case-insensitive, so "HTML" matches too; a null type gives false.
        /// </summary>
        public bool IsHtml => type?.Equals("html", StringComparison.InvariantCultureIgnoreCase) == true;
        public bool IsMulti => !ignoreMulti && EcmField?.isMulti == true;
        /// <summary>
        /// The field's own unit wins unless null, empty or whitespace; for example, unit " " falls
        /// back to EcmField.UnitSign, and the result is null when EcmField does not resolve.
        /// </summary>
        public string UnitSign => !string.IsNullOrWhiteSpace(unit) ? unit : EcmField?.UnitSign;

        /// <summary>
        /// Falls back to the raw ecmFieldId when the definition does not resolve, giving "[12] Name
        /// (EcmField: 34)"; EcmField is read twice, so an unresolved lookup runs twice.
        /// </summary>
        public override string ToString() => "[" + remoteId + "] " + label + " (EcmField: " + (EcmField == null ? ecmFieldId.ToString() : EcmField.ToString()) + ")";

        /// <summary>
        /// The owning mask is found by local id, while the three definitions below go by remote id.
        /// </summary>
        public EcmClientMask EcmClientMask => ecmClientMask ?? (ecmClientMask = EcmClientMask.QueryById(Context, EcmClientMaskId));
        public EcmFieldDefinition EcmField =>
            ecmField ?? (ecmField = EcmFieldDefinition.QueryByRemoteId(Context, ecmFieldId));
        public EcmFieldDefinition NstSortField => nstSortField ??
            (nstSortField = EcmFieldDefinition.QueryByRemoteId(Context, nstSortFieldId));
        public EcmFieldDefinition SelectButtonDisplayField => selectButtonDisplayField ??
                                                         (selectButtonDisplayField =
                                                             EcmFieldDefinition.QueryByRemoteId(Context, selectButtonDisplayFieldId));

        string IFieldActionProvider.FieldActionType => type;
        EcmFieldDefinition IFieldActionProvider.Field => EcmField;
    }
}
