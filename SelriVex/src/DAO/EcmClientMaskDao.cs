/*
 * Declares a mask with its whole client-side configuration as 81 abstract get/set properties and
 * no logic, so a subclass supplies every getter and setter. The settings fall into groups:
 * identity and sync state, grid size and naming, query and create destinations, viewer and map
 * options, create and dialog flags, ordering, scheduling, permissions and locking, default views
 * and search fields. Mixed spellings such as long and Int64 or int and Int32 name the same CLR
 * types.
 */
using System;

namespace SelriVex.DAO
{
    public abstract class EcmClientMaskDao : EcmDao
    {
        /// <summary>
        /// The explicit base() call runs EcmDao's parameterless constructor, which the other DAO
        /// classes reach implicitly. Because the constructor is protected, only subclasses can
        /// construct a mask.
        /// </summary>
        protected EcmClientMaskDao() : base() { }
        public abstract long remoteId { get; set; }
        public abstract bool inSync { get; set; }
        public abstract bool onlineView { get; set; }
        public abstract Int32 rows { get; set; }
        public abstract Int32 columns { get; set; }
        public abstract String name { get; set; }
        public abstract String type { get; set; }
        public abstract String saveAction { get; set; }
        public abstract long ecmIndexId { get; set; }
        /// <summary>
        /// The query destination is described by a mask type string, four Int64 field ids and a
        /// mask id. createDestinationMaskId below is a separate id.
        /// </summary>
        public abstract String queryDestinationMaskType { get; set; }
        public abstract Int64 queryDestinationLinkFieldId { get; set; }
        public abstract Int64 queryDestinationIndexFieldId { get; set; }
        public abstract Int64 queryDestinationMaskFieldId { get; set; }
        public abstract Int64 queryDestinationIdFieldId { get; set; }
        public abstract Int64 queryDestinationMaskId { get; set; }
        public abstract Int64 createDestinationMaskId { get; set; }
        public abstract Boolean groupDashboardItems { get; set; }
        public abstract Boolean loadDocument { get; set; }
        public abstract Boolean showDocumentsPanel { get; set; }
        /// <summary>
        /// viewerType is a string here, while viewerMode near the end is an int, and both are kept
        /// side by side.
        /// </summary>
        public abstract String viewerType { get; set; }
        public abstract String iframeViewerCaption { get; set; }
        public abstract String iframeViewerSource { get; set; }
        /// <summary>
        /// Marker color is declared three ways: a source string, an Int64 field id and a fixed
        /// color string.
        /// </summary>
        public abstract string markerColorSource { get; set; }
        public abstract Int64 markerColorFieldId { get; set; }
        public abstract string markerColor { get; set; }
        /// <summary>
        /// geoSource is followed by three Int64 field ids, one for position and one each for
        /// latitude and longitude.
        /// </summary>
        public abstract string geoSource { get; set; }
        public abstract Int64 mapPositionFieldId { get; set; }
        public abstract Int64 mapLatitudeFieldId { get; set; }
        public abstract Int64 mapLongitudeFieldId { get; set; }
        public abstract String mapElementDetails { get; set; }
        public abstract Int32 mapElementDetailsMaxHeight { get; set; }
        public abstract string mapElementButtonColor { get; set; }
        public abstract string mapElementButtonTextColor { get; set; }
        public abstract Boolean showDebugModus { get; set; }
        public abstract Boolean fillFieldsFromParentMask { get; set; }
        /// <summary>
        /// The three create flags (with file, without file and with camera) are independent, so any
        /// combination can be stored.
        /// </summary>
        public abstract Boolean createWithFile { get; set; }
        public abstract Boolean createWithoutFile { get; set; }
        public abstract Boolean createWithCamera { get; set; }
        public abstract Boolean autoShowFilterDialog { get; set; }
        public abstract Boolean applyGlobalFilters { get; set; }
        public abstract Boolean reOpenDialog { get; set; }
        public abstract Boolean allowBatchProcessing { get; set; }
        public abstract String orderByType { get; set; }
        public abstract Int64 orderByFieldId { get; set; }
        public abstract Int64 identityFieldId { get; set; }
        public abstract Int32 columnWidth { get; set; }
        public abstract Boolean businessCardView { get; set; }
        public abstract Boolean autoOpenSingleEntry { get; set; }
        public abstract Boolean hideIndexTab { get; set; }
        public abstract Boolean showViewerFirst { get; set; }
        /// <summary>
        /// Schedule settings run from here through scheduleWeekendHandling. They mix display,
        /// color, highlight and lock field ids with booleans.
        /// </summary>
        public abstract Int64 scheduleDisplayFieldId { get; set; }
        public abstract Boolean autoOpenScheduleIndex { get; set; }
        public abstract Boolean openScheduleIndexAfterMove { get; set; }
        public abstract Boolean hideEmptyRows { get; set; }
        public abstract Int64 scheduleColorFieldId { get; set; }
        public abstract Int64 scheduleHighlightFieldId { get; set; }
        public abstract Int64 lockFieldId { get; set; }
        public abstract Boolean allowOpenWhenLocked { get; set; }
        public abstract Boolean allowMove { get; set; }
        public abstract Boolean allowCopy { get; set; }
        public abstract Boolean allowDelete { get; set; }
        public abstract Boolean showUnmappedScheduleEntries { get; set; }
        public abstract Boolean showOldScheduleEntries { get; set; }
        public abstract Boolean forceRefresh { get; set; }
        public abstract String scheduleType { get; set; }
        public abstract Int32 scheduleCols { get; set; }
        /// <summary>
        /// The schedule reference has a period flag and two target field ids, the second ending in
        /// ToId.
        /// </summary>
        public abstract Boolean scheduleReferenceIsPeriod { get; set; }
        public abstract Int64 scheduleReferenceTargetFieldId { get; set; }
        public abstract Int64 scheduleReferenceTargetFieldToId { get; set; }
        public abstract String scheduleWeekendHandling { get; set; }
        public abstract Boolean compactView { get; set; }
        public abstract Boolean showElementStateActions { get; set; }
        public abstract Int64 defaultLeftViewId { get; set; }
        public abstract Int64 defaultRightViewId { get; set; }
        public abstract Int64 searchFieldId { get; set; }
        public abstract Int64 searchFieldTwoId { get; set; }
        public abstract string groupIcon { get; set; }
        public abstract bool allowQRScanner { get; set; }
        public abstract bool allowBulkCreate { get; set; }
        public abstract int viewerMode { get; set; }
        public abstract string serverVersion { get; set; }
    }
}
