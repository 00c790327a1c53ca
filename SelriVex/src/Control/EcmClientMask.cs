using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;
#if PLATFORM_ANDROID
using Android.Graphics;
#else
#endif


using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control {
    public partial class EcmClientMask : EcmControl<EcmClientMaskDao, EcmClientMask>, IPendingQuerySource {

        public static Dictionary<long, Dictionary<EcmClientMaskField, object>> ClipboardData { get; } = new Dictionary<long, Dictionary<EcmClientMaskField, object>>();

        public const string TYPE_INDEX = "INDEX";
        public const string TYPE_QUERY = "QUERY";

        [CACHE]
        private List<EcmClientMaskButton> maskButtons;
        [CACHE]
        private List<EcmClientMaskField> maskFields;
        private List<EcmClientMaskLabel> maskLabels;
        private List<EcmClientMaskSeparator> maskSeparators;
        private List<EcmClientMaskAction> maskActions;
        private List<EcmClientMaskColumn> maskColumns;
        [CACHE]
        private List<EcmClientMaskFilterField> filterFields;
        [CACHE]
        private List<EcmClientMaskStructure> structures;
        [CACHE]
        private List<EcmClientMaskFilter> defaultFilters;
        [CACHE]
        private List<EcmClientMaskRule> maskRules;
        [CACHE]
        private List<EcmEmbeddedClientMask> embeddedMasks;
        [CACHE]
        private List<EcmClientMaskIcon> icons;
        private List<EcmClientMaskDashboardItem> dashboardItems;
        private List<EcmClientMaskScheduleView> scheduleViews;
        private List<EcmClientMarkerSource> markerSources;
        private List<EcmClientMaskRowColor> rowColors;
        private List<EcmClientMaskColColor> colColors;
        private bool? requireLocationServices;
        private List<EcmClientMaskPrintTemplate> printTemplates;
        [CACHE]
        private EcmFieldDefinition searchField;
        [CACHE]
        private EcmFieldDefinition searchFieldTwo;

        private EcmIndexDefinition indexDefinition;
        private EcmFieldDefinition queryDestinationIndexField;
        private EcmFieldDefinition queryDestinationMaskField;
        private EcmFieldDefinition queryDestinationLinkField;
        private EcmFieldDefinition queryDestinationIdField;
        private EcmClientMask queryDestinationMask;
        private EcmClientMask createDestinationMask;

        public EcmClientMask(EcmContext context, EcmClientMaskDao dao) : base(context, dao) { }
        public EcmClientMask(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskDaoInstance()) { }

        [WebServiceRequests.SOAP]
        public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        public override long Id { get => DAO.id; set => DAO.id = value; }

        [WebServiceRequests.SOAP]
        public bool inSync { get => DAO.inSync; set => DAO.inSync = value; }
        [WebServiceRequests.SOAP]
        public bool onlineView { get => DAO.onlineView; set => DAO.onlineView = value; }
        [WebServiceRequests.SOAP]
        public int rows { get => DAO.rows; set => DAO.rows = value; }
        [WebServiceRequests.SOAP]
        public int columns { get => DAO.columns; set => DAO.columns = value; }
        [WebServiceRequests.SOAP]
        public string name { get => DAO.name; set => DAO.name = value; }
        [WebServiceRequests.SOAP]
        public string type { get => DAO.type; set => DAO.type = value; }
        [WebServiceRequests.SOAP]
        public string saveAction { get => DAO.saveAction; set => DAO.saveAction = value; }
        [WebServiceRequests.SOAP]
        public long ecmIndexId { get => DAO.ecmIndexId; set => DAO.ecmIndexId = value; }
        [WebServiceRequests.SOAP]
        public string queryDestinationMaskType { get => DAO.queryDestinationMaskType; set => DAO.queryDestinationMaskType = value; }
        [WebServiceRequests.SOAP]
        public long queryDestinationLinkFieldId { get => DAO.queryDestinationLinkFieldId; set => DAO.queryDestinationLinkFieldId = value; }
        [WebServiceRequests.SOAP]
        public long queryDestinationIndexFieldId { get => DAO.queryDestinationIndexFieldId; set => DAO.queryDestinationIndexFieldId = value; }
        [WebServiceRequests.SOAP]
        public long queryDestinationMaskFieldId { get => DAO.queryDestinationMaskFieldId; set => DAO.queryDestinationMaskFieldId = value; }
        [WebServiceRequests.SOAP]
        public long queryDestinationIdFieldId { get => DAO.queryDestinationIdFieldId; set => DAO.queryDestinationIdFieldId = value; }
        [WebServiceRequests.SOAP]
        public long queryDestinationMaskId { get => DAO.queryDestinationMaskId; set => DAO.queryDestinationMaskId = value; }
        [WebServiceRequests.SOAP]
        public long createDestinationMaskId { get => DAO.createDestinationMaskId; set => DAO.createDestinationMaskId = value; }
        [WebServiceRequests.SOAP]
        public bool groupDashboardItems { get => DAO.groupDashboardItems; set => DAO.groupDashboardItems = value; }
        [WebServiceRequests.SOAP]
        public bool loadDocument { get => DAO.loadDocument; set => DAO.loadDocument = value; }
        [WebServiceRequests.SOAP]
        public bool showDocumentsPanel { get => DAO.showDocumentsPanel; set => DAO.showDocumentsPanel = value; }
        [WebServiceRequests.SOAP]
        public string viewerType { get => DAO.viewerType; set => DAO.viewerType = value; }
        [WebServiceRequests.SOAP]
        public string iframeViewerCaption { get => DAO.iframeViewerCaption; set => DAO.iframeViewerCaption = value; }
        [WebServiceRequests.SOAP]
        public string iframeViewerSource { get => DAO.iframeViewerSource; set => DAO.iframeViewerSource = value; }
        [WebServiceRequests.SOAP]
        public string markerColorSource { get => DAO.markerColorSource; set => DAO.markerColorSource = value; }
        [WebServiceRequests.SOAP]
        public long markerColorFieldId { get => DAO.markerColorFieldId; set => DAO.markerColorFieldId = value; }
        [WebServiceRequests.SOAP]
        public string markerColor { get => DAO.markerColor; set => DAO.markerColor = value; }
        [WebServiceRequests.SOAP]
        public string geoSource { get => DAO.geoSource; set => DAO.geoSource = value; }
        [WebServiceRequests.SOAP]
        public long mapPositionFieldId { get => DAO.mapPositionFieldId; set => DAO.mapPositionFieldId = value; }
        [WebServiceRequests.SOAP]
        public long mapLatitudeFieldId { get => DAO.mapLatitudeFieldId; set => DAO.mapLatitudeFieldId = value; }
        [WebServiceRequests.SOAP]
        public long mapLongitudeFieldId { get => DAO.mapLongitudeFieldId; set => DAO.mapLongitudeFieldId = value; }
        [WebServiceRequests.SOAP]
        public string mapElementDetails { get => DAO.mapElementDetails; set => DAO.mapElementDetails = value; }
        [WebServiceRequests.SOAP]
        public int mapElementDetailsMaxHeight { get => DAO.mapElementDetailsMaxHeight; set => DAO.mapElementDetailsMaxHeight = value; }
        [WebServiceRequests.SOAP]
        public string mapElementButtonColor { get => DAO.mapElementButtonColor; set => DAO.mapElementButtonColor = value; }
        [WebServiceRequests.SOAP]
        public string mapElementButtonTextColor { get => DAO.mapElementButtonTextColor; set => DAO.mapElementButtonTextColor = value; }
        [WebServiceRequests.SOAP]
        public bool showDebugModus { get => DAO.showDebugModus; set => DAO.showDebugModus = value; }
        [WebServiceRequests.SOAP]
        public bool fillFieldsFromParentMask { get => DAO.fillFieldsFromParentMask; set => DAO.fillFieldsFromParentMask = value; }
        [WebServiceRequests.SOAP]
        public bool createWithFile { get => DAO.createWithFile; set => DAO.createWithFile = value; }
        [WebServiceRequests.SOAP]
        public bool createWithoutFile { get => DAO.createWithoutFile; set => DAO.createWithoutFile = value; }
        [WebServiceRequests.SOAP]
        public bool createWithCamera { get => DAO.createWithCamera; set => DAO.createWithCamera = value; }
        [WebServiceRequests.SOAP]
        public bool autoShowFilterDialog { get => DAO.autoShowFilterDialog; set => DAO.autoShowFilterDialog = value; }
        [WebServiceRequests.SOAP]
        public bool applyGlobalFilters { get => DAO.applyGlobalFilters; set => DAO.applyGlobalFilters = value; }
        [WebServiceRequests.SOAP]
        public bool reOpenDialog { get => DAO.reOpenDialog; set => DAO.reOpenDialog = value; }
        [WebServiceRequests.SOAP]
        public bool allowBatchProcessing { get => DAO.allowBatchProcessing; set => DAO.allowBatchProcessing = value; }
        [WebServiceRequests.SOAP]
        public string orderByType { get => DAO.orderByType; set => DAO.orderByType = value; }
        [WebServiceRequests.SOAP]
        public long orderByFieldId { get => DAO.orderByFieldId; set => DAO.orderByFieldId = value; }
        [WebServiceRequests.SOAP]
        public long identityFieldId { get => DAO.identityFieldId; set => DAO.identityFieldId = value; }
        [WebServiceRequests.SOAP]
        public int columnWidth { get => DAO.columnWidth; set => DAO.columnWidth = value; }
        [WebServiceRequests.SOAP]
        public bool businessCardView { get => DAO.businessCardView; set => DAO.businessCardView = value; }
        [WebServiceRequests.SOAP]
        public bool autoOpenSingleEntry { get => DAO.autoOpenSingleEntry; set => DAO.autoOpenSingleEntry = value; }
        [WebServiceRequests.SOAP]
        public bool hideIndexTab { get => DAO.hideIndexTab; set => DAO.hideIndexTab = value; }
        [WebServiceRequests.SOAP]
        public bool showViewerFirst { get => DAO.showViewerFirst; set => DAO.showViewerFirst = value; }
        [WebServiceRequests.SOAP]
        public long scheduleDisplayFieldId { get => DAO.scheduleDisplayFieldId; set => DAO.scheduleDisplayFieldId = value; }
        [WebServiceRequests.SOAP]
        public bool autoOpenScheduleIndex { get => DAO.autoOpenScheduleIndex; set => DAO.autoOpenScheduleIndex = value; }
        [WebServiceRequests.SOAP]
        public bool openScheduleIndexAfterMove { get => DAO.openScheduleIndexAfterMove; set => DAO.openScheduleIndexAfterMove = value; }
        [WebServiceRequests.SOAP]
        public bool hideEmptyRows { get => DAO.hideEmptyRows; set => DAO.hideEmptyRows = value; }
        [WebServiceRequests.SOAP]
        public long scheduleColorFieldId { get => DAO.scheduleColorFieldId; set => DAO.scheduleColorFieldId = value; }
        [WebServiceRequests.SOAP]
        public long scheduleHighlightFieldId { get => DAO.scheduleHighlightFieldId; set => DAO.scheduleHighlightFieldId = value; }
        [WebServiceRequests.SOAP]
        public long lockFieldId { get => DAO.lockFieldId; set => DAO.lockFieldId = value; }
        [WebServiceRequests.SOAP]
        public bool allowOpenWhenLocked { get => DAO.allowOpenWhenLocked; set => DAO.allowOpenWhenLocked = value; }
        [WebServiceRequests.SOAP]
        public bool allowMove { get => DAO.allowMove; set => DAO.allowMove = value; }
        [WebServiceRequests.SOAP]
        public bool allowCopy { get => DAO.allowCopy; set => DAO.allowCopy = value; }
        [WebServiceRequests.SOAP]
        public bool allowDelete { get => DAO.allowDelete; set => DAO.allowDelete = value; }
        [WebServiceRequests.SOAP]
        public bool showUnmappedScheduleEntries { get => DAO.showUnmappedScheduleEntries; set => DAO.showUnmappedScheduleEntries = value; }
        [WebServiceRequests.SOAP]
        public bool showOldScheduleEntries { get => DAO.showOldScheduleEntries; set => DAO.showOldScheduleEntries = value; }
        [WebServiceRequests.SOAP]
        public bool forceRefresh { get => DAO.forceRefresh; set => DAO.forceRefresh = value; }
        [WebServiceRequests.SOAP]
        public string scheduleType { get => DAO.scheduleType; set => DAO.scheduleType = value; }
        [WebServiceRequests.SOAP]
        public int scheduleCols { get => DAO.scheduleCols; set => DAO.scheduleCols = value; }
        [WebServiceRequests.SOAP]
        public bool scheduleReferenceIsPeriod { get => DAO.scheduleReferenceIsPeriod; set => DAO.scheduleReferenceIsPeriod = value; }
        [WebServiceRequests.SOAP]
        public long scheduleReferenceTargetFieldId { get => DAO.scheduleReferenceTargetFieldId; set => DAO.scheduleReferenceTargetFieldId = value; }
        [WebServiceRequests.SOAP]
        public long scheduleReferenceTargetFieldToId { get => DAO.scheduleReferenceTargetFieldToId; set => DAO.scheduleReferenceTargetFieldToId = value; }
        [WebServiceRequests.SOAP]
        public string scheduleWeekendHandling { get => DAO.scheduleWeekendHandling; set => DAO.scheduleWeekendHandling = value; }
        [WebServiceRequests.SOAP]
        public bool compactView { get => DAO.compactView; set => DAO.compactView = value; }
        [WebServiceRequests.SOAP]
        public bool showElementStateActions { get => DAO.showElementStateActions; set => DAO.showElementStateActions = value; }
        [WebServiceRequests.SOAP]
        public long defaultLeftViewId { get => DAO.defaultLeftViewId; set => DAO.defaultLeftViewId = value; }
        [WebServiceRequests.SOAP]
        public long defaultRightViewId { get => DAO.defaultRightViewId; set => DAO.defaultRightViewId = value; }
        [WebServiceRequests.SOAP]
        public long searchFieldId { get => DAO.searchFieldId; set => DAO.searchFieldId = value; }
        [WebServiceRequests.SOAP]
        public long searchFieldTwoId { get => DAO.searchFieldTwoId; set => DAO.searchFieldTwoId = value; }
        [WebServiceRequests.SOAP]
        public string groupIcon { get => DAO.groupIcon; set => DAO.groupIcon = value; }
        [WebServiceRequests.SOAP]
        public bool allowQRScanner { get => DAO.allowQRScanner; set => DAO.allowQRScanner = value; }
        [WebServiceRequests.SOAP]
        public bool allowBulkCreate { get => DAO.allowBulkCreate; set => DAO.allowBulkCreate = value; }

        [WebServiceRequests.SOAP("maskButtons")]
        public List<EcmClientMaskButton> MaskButtons => maskButtons ?? (maskButtons = EcmClientMaskButton.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("maskFields")]
        public List<EcmClientMaskField> MaskFields => maskFields ?? (maskFields = EcmClientMaskField.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("maskLabels")]
        public List<EcmClientMaskLabel> MaskLabels => maskLabels ?? (maskLabels = EcmClientMaskLabel.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("maskSeparators")]
        public List<EcmClientMaskSeparator> MaskSeparators => maskSeparators ?? (maskSeparators = EcmClientMaskSeparator.QueryByParent(Context, DAO.id, "maskRow ASC").ToList());
        [WebServiceRequests.SOAP("maskColumns")]
        public List<EcmClientMaskColumn> MaskColumns => maskColumns ?? (maskColumns = EcmClientMaskColumn.QueryByParent(Context, DAO.id, "position").ToList());
        [WebServiceRequests.SOAP("filterFields")]
        public List<EcmClientMaskFilterField> FilterFields => filterFields ?? (filterFields = EcmClientMaskFilterField.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("structures")]
        public List<EcmClientMaskStructure> Structures => structures ?? (structures = EcmClientMaskStructure.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("defaultFilters")]
        public List<EcmClientMaskFilter> DefaultFilters => defaultFilters ?? (defaultFilters = EcmClientMaskFilter.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("maskRules")]
        public List<EcmClientMaskRule> MaskRules => maskRules ?? (maskRules = EcmClientMaskRule.QueryByParent(Context, DAO.id, "position ASC").ToList());
        [WebServiceRequests.SOAP("embeddedMasks")]
        public List<EcmEmbeddedClientMask> EmbeddedMasks => embeddedMasks ?? (embeddedMasks = EcmEmbeddedClientMask.QueryByParent(Context, DAO.id, "position ASC").ToList());
        [WebServiceRequests.SOAP("icons")]
        public List<EcmClientMaskIcon> Icons => icons ?? (icons = EcmClientMaskIcon.QueryByParent(Context, DAO.id, "colPos ASC").ToList());
        [WebServiceRequests.SOAP("dashboardItems")]
        public List<EcmClientMaskDashboardItem> DashboardItems => dashboardItems ?? (dashboardItems = EcmClientMaskDashboardItem.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("scheduleViews")]
        public List<EcmClientMaskScheduleView> ScheduleViews => scheduleViews ?? (scheduleViews = EcmClientMaskScheduleView.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("markerSources")]
        public List<EcmClientMarkerSource> MarkerSources => markerSources ?? (markerSources = EcmClientMarkerSource.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("rowColors")]
        public List<EcmClientMaskRowColor> RowColors => rowColors ?? (rowColors = EcmClientMaskRowColor.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("colColors")]
        public List<EcmClientMaskColColor> ColColors => colColors ?? (colColors = EcmClientMaskColColor.QueryByParent(Context, DAO.id).ToList());
        [WebServiceRequests.SOAP("maskActions")]
        public List<EcmClientMaskAction> MaskActions => maskActions ?? (maskActions = EcmClientMaskAction.QueryByParent(Context, DAO.id).ToList());

        public string ServerVersion { get => DAO.serverVersion; set => DAO.serverVersion = value; }
        public bool CheckCompatible(int v1, int v2, int v3)
        {
            if (string.IsNullOrWhiteSpace(ServerVersion))
                return false;
            return WebServiceTools.CompareVersion(WebServiceTools.VersionInts(ServerVersion), new[] { v1, v2, v3 }) >= 0;

        }
        public static readonly Regex LocationRegex = new Regex(@"^=gps_(lat|long)\((.*)\)", RegexOptions.IgnoreCase);

        public bool RequireLocationServices {
            get {
                if (!requireLocationServices.HasValue) {
                    try {
                        requireLocationServices = MaskFields.Any(f => f.required && f.defaultValue?.Contains("=gps") == true)
                                                  || MaskRules.SelectMany(r => { return r.Actions; }).Where(a => a?.type?.Equals("SETVALUE", StringComparison.InvariantCultureIgnoreCase) == true).Any(a => a?.value?.Contains("=gps") == true);
                    }
                    catch (Exception ex) {
                        Log.Error(LOG_CHANNEL.MISC, "Could not determine loction dependency.", ex);
                        requireLocationServices = true;
                    }

                }
                return requireLocationServices.Value;
            }
        }

        public List<EcmClientMaskPrintTemplate> PrintTemplates => printTemplates ?? (printTemplates = EcmClientMaskPrintTemplate.QueryByParent(this.Context, Id).ToList());

        public int ViewerMode { get => DAO.viewerMode; set => DAO.viewerMode = value; }

        public string CustomSort { get; set; }

        public override string ToString()
        {
            return "[" + remoteId + "] " + Title + ", id:" + IndexDefinition.name + ", type:" + type;
        }

        public string Title {
            get {
                if (DashboardItems.Any())
                    return DashboardItems.First().label;
                return name;
            }
        }

        public bool AllowCreate {
            get {
                return createWithCamera || createWithFile || createWithoutFile;
            }
        }

        public bool HasViewer {
            get {
                return showDocumentsPanel && !String.IsNullOrEmpty(viewerType);
            }
        }
        public EcmFieldDefinition SearchField => searchField ?? (searchField = EcmFieldDefinition.QueryByRemoteId(Context, searchFieldId));

        public EcmFieldDefinition SearchFieldTwo => searchFieldTwo ?? (searchFieldTwo = EcmFieldDefinition.QueryByRemoteId(Context, searchFieldTwoId));

        public List<EcmFieldDefinition> GetMaskColumnFields() {
            var result = new List<EcmFieldDefinition>();
            foreach (var column in MaskColumns) {
                var field = EcmFieldDefinition.QueryByRemoteId(Context, column.ecmFieldId);
                if (field == null) {
                    Log.Error(LOG_CHANNEL.CORE, "EcmClientMask[" + remoteId + "].GetMaskColumnFields(): EcmField[" + column.ecmFieldId + "] not found for EcmClientMaskColumn[" + column.remoteId + "]!");
                }
                else {
                    result.Add(field);
                }
            }
            return result;
        }

        public EcmIndexDefinition IndexDefinition => indexDefinition ?? (indexDefinition = EcmIndexDefinition.QueryByRemoteId(Context, ecmIndexId));

        public EcmFieldDefinition QueryDestinationMaskIndexField => queryDestinationIndexField ?? (queryDestinationIndexField = EcmFieldDefinition.QueryByRemoteId(Context, queryDestinationIndexFieldId));
        public EcmFieldDefinition QueryDestinationMaskField => queryDestinationMaskField ?? (queryDestinationMaskField = EcmFieldDefinition.QueryByRemoteId(Context, queryDestinationMaskFieldId));
        public EcmFieldDefinition QueryDestinationLinkField => queryDestinationLinkField ?? (queryDestinationLinkField = EcmFieldDefinition.QueryByRemoteId(Context, queryDestinationLinkFieldId));
        public EcmFieldDefinition QueryDestinationIdField => queryDestinationIdField ?? (queryDestinationIdField = EcmFieldDefinition.QueryByRemoteId(Context, queryDestinationIdFieldId));
        public EcmClientMask QueryDestinationMask => queryDestinationMask ?? (queryDestinationMask = QueryByRemoteId(Context, queryDestinationMaskId));
        public EcmClientMask CreateDestinationMask => createDestinationMask ?? (createDestinationMask = QueryByRemoteId(Context, createDestinationMaskId));
        public EcmClientFilterGroup BuildQueryFilterGroup(EcmClientFilterGroup maskFilter, string search = null) {
            var filterGroup = new EcmClientFilterGroup(Context) { type = "AND" };
            if (maskFilter != null)
                filterGroup.Groups.Add(maskFilter);
            if (search != null) {
                var searches = search.Split(' ');
                var searchGroup = new EcmClientFilterGroup(Context) { type = "AND" };
                foreach (var s in searches) {
                    var searchOrGroup = new EcmClientFilterGroup(Context) { type = "OR" };
                    if ((SearchField != null && SearchField.name == "SYSINDEXFIELDS") || (SearchFieldTwo != null && SearchFieldTwo.name == "SYSINDEXFIELDS") || (searchFieldId <= 0 && searchFieldTwoId <= 0)) {
                        foreach (var column in MaskColumns) {
                            searchOrGroup.Filters.Add(new EcmClientFilter(Context) { compareType = "ILIKE", structureFilter = false, fieldId = column.ecmFieldId, value1 = s });
                        }
                    }
                    else {
                        if (searchFieldId > 0)
                            searchOrGroup.Filters.Add(new EcmClientFilter(Context) { compareType = "ILIKE", structureFilter = false, fieldId = searchFieldId, value1 = s });
                        if (searchFieldTwoId > 0)
                            searchOrGroup.Filters.Add(new EcmClientFilter(Context) { compareType = "ILIKE", structureFilter = false, fieldId = searchFieldTwoId, value1 = s });
                    }
                    searchGroup.Groups.Add(searchOrGroup);
                }
                filterGroup.Groups.Add(searchGroup);
            }
            if (filterGroup.IsEmpty) {
                throw new Exception("333");
            }
            return filterGroup;
        }

        public async Task<long> Count(EcmClientFilterGroup maskFilter, CancellationToken? token = null) {
            if (type != TYPE_QUERY)
                return 0;
            return await IndexDefinition.Count(maskFilter, onlineView, false, null, token);
        }

        public async Task<List<Entry>> Query(EcmClientFilterGroup maskFilter, long offset = 0, int count = 50, bool grouping = false, List<EcmFieldDefinition> fields = null, EcmClientSort orderBy = null, CancellationToken? token = null) {
            if (type != TYPE_QUERY)
                return null;
            return await IndexDefinition.Query(maskFilter, fields, onlineView, offset, count, false, grouping, orderBy, token);
        }

        public EcmClientMarkerSource FindMarkerSourceForEntry(IFieldDataProvider embData, EcmEmbeddedClientMask sourceMask = null) {
            var sourceIndex = sourceMask?.MainMask?.IndexDefinition;
            return FindMarkerSourceForEntry(embData, sourceIndex);
        }

        public EcmClientMarkerSource FindMarkerSourceForEntry(IFieldDataProvider embData, EcmClientMask sourceMask = null) {
            var sourceIndex = sourceMask?.IndexDefinition;
            return FindMarkerSourceForEntry(embData, sourceIndex);
        }

        public EcmClientMarkerSource FindMarkerSourceForEntry(IFieldDataProvider embData, EcmIndexDefinition maskIndex) {
            if (embData == null) {
                throw new ArgumentNullException(nameof(embData));
            }
            if (MarkerSources.Count == 0)
                return null;

            foreach (var markerSource in MarkerSources) {
                try {
                    // when key field is set, use that to match, otherwise only check on index match
                    if (markerSource.KeyField != null) {
                        var keyValue = embData[markerSource.KeyField.name];
                        var comp = markerSource.keyValue;
                        if (ValueComparator.Compare(keyValue, comp, "EQUAL", markerSource.KeyField.DataType))
                            return markerSource;
                    }
                    else if (markerSource.XField?.IndexDefinition?.remoteId == maskIndex?.remoteId && markerSource.keyFieldId <= 0) {
                        // no key field, just check the class / index
                        return markerSource;
                    }
                    // check next maskSource
                }
                catch (Exception ex) {
                    // The data provider may not provide all the data. Possibly too strict.
                    Log.Warn(LOG_CHANNEL.CORE, "Marker Source check failed" + markerSource.ToString(), ex);
                }
            }
            return null;
        }

        #region IPendingQuerySource
        Task<long> IPendingQuerySource.Count(EcmClientFilterGroup filterGroup, CancellationToken? token) {
            return Count(filterGroup);
        }

        Task<List<Entry>> IPendingQuerySource.Query(EcmClientFilterGroup filterGroup, EcmClientSort orderBy, long offset, int count, CancellationToken? token) {
            return Query(filterGroup, offset, count, false, null, orderBy, token);
        }
        #endregion IPendingQuerySource

        public async Task<(double lat, double lng)?> GetMapPin(Entry Data) {
            if (Data == null)
                return null;
            if (geoSource == "ADDRESS" && mapPositionFieldId > 0) {
                var addrField = EcmFieldDefinition.QueryByRemoteId(this.Context, mapPositionFieldId);
                if (addrField != null) {
                    var fieldData = Data[addrField.name];
                    if (fieldData == null || (fieldData is string && (string)fieldData == ""))
                        return null;
                    var gl = Context.GeoCoder;
                    if (gl == null) {
                        Log.Error(LOG_CHANNEL.MISC, "Cannot geocode on Platform: " + Context.RuntimePlatform);
                        throw new InvalidContextException("Context doesn't provide GeoCoder.");
                    }
                    return await gl.GeoCodeAsync(fieldData.ToString());
                }
            }
            else if (geoSource == "LATLONG" && mapLatitudeFieldId > 0 && mapLongitudeFieldId > 0) {
                var latField = EcmFieldDefinition.QueryByRemoteId(this.Context, mapLatitudeFieldId);
                var lngField = EcmFieldDefinition.QueryByRemoteId(this.Context, mapLongitudeFieldId);
                if (latField == null || lngField == null) {
                    throw new NullReferenceException("LatField / LongField == null");
                }
                var lat = Data.ForceDouble(latField.name);
                var lng = Data.ForceDouble(lngField.name);
                return (lat, lng);
            }
            return null;
        }
    }

}
