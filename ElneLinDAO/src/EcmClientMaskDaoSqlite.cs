/*
 * Maps one SQLite table, named EcmClientMaskDao by the Table attribute, through sqlite-net, where
 * each public property becomes a column and each instance is one row. Every property overrides a
 * member of EcmClientMaskDao, so code written against that base type reads and writes these values
 * while this class supplies the storage. The local id is generated by SQLite on insert and is kept
 * apart from remoteId. Apart from the starting value of serverVersion, the class holds no logic.
 */
using SelriVex.DAO;
using SQLite;

namespace ElneLin.DAO
{
    /// <summary>
    /// The name given to Table, not the class name, is the table sqlite-net creates and queries, so
    /// renaming the class leaves the stored table and its rows where they are.
    /// </summary>
    [DaoImpl]
    [Table("EcmClientMaskDao")]
    public class EcmClientMaskDaoSqlite : EcmClientMaskDao
    {
        /// <summary>
        /// SQLite fills this key in: a new instance has id 0, and after sqlite-net inserts it the
        /// generated key is written back here, so later updates and deletes find the row by this
        /// value.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public override long id { get; set; }
        /// <summary>
        /// New instances start at "0.0.0" rather than null; a row loaded by sqlite-net replaces
        /// this with whatever the column holds, which is null if a null was stored.
        /// </summary>
        public override string serverVersion { get; set; } = "0.0.0";
        /// <summary>
        /// Nothing here ties remoteId to id or declares it unique, so the table itself does not
        /// stop two rows from sharing one remoteId.
        /// </summary>
        public override long remoteId { get; set; }
        /// <summary>
        /// sqlite-net stores bools as integer columns holding 0 or 1; a row saved without setting
        /// one reads back as false.
        /// </summary>
        public override bool inSync { get; set; }
        public override bool onlineView { get; set; }
        /// <summary>
        /// rows and columns are ints with no range check, so zero or negative values are stored
        /// exactly as given.
        /// </summary>
        public override int rows { get; set; }
        public override int columns { get; set; }
        public override string name { get; set; }
        public override string type { get; set; }
        public override string saveAction { get; set; }
        /// <summary>
        /// ecmIndexId and the other long *Id properties below are plain columns with no foreign key
        /// or index declared, so the schema never checks them against another table; an unset one
        /// reads as 0, not null, since long cannot hold null.
        /// </summary>
        public override long ecmIndexId { get; set; }
        public override string queryDestinationMaskType { get; set; }
        public override long queryDestinationLinkFieldId { get; set; }
        public override long queryDestinationIndexFieldId { get; set; }
        public override long queryDestinationMaskFieldId { get; set; }
        public override long queryDestinationIdFieldId { get; set; }
        public override long queryDestinationMaskId { get; set; }
        public override long createDestinationMaskId { get; set; }
        public override bool groupDashboardItems { get; set; }
        public override bool loadDocument { get; set; }
        public override bool showDocumentsPanel { get; set; }
        public override string viewerType { get; set; }
        public override string iframeViewerCaption { get; set; }
        public override string iframeViewerSource { get; set; }
        public override string markerColorSource { get; set; }
        public override long markerColorFieldId { get; set; }
        public override string markerColor { get; set; }
        public override string geoSource { get; set; }
        public override long mapPositionFieldId { get; set; }
        public override long mapLatitudeFieldId { get; set; }
        public override long mapLongitudeFieldId { get; set; }
        public override string mapElementDetails { get; set; }
        public override int mapElementDetailsMaxHeight { get; set; }
        public override string mapElementButtonColor { get; set; }
        public override string mapElementButtonTextColor { get; set; }
        public override bool showDebugModus { get; set; }
        public override bool fillFieldsFromParentMask { get; set; }
        public override bool createWithFile { get; set; }
        public override bool createWithoutFile { get; set; }
        public override bool createWithCamera { get; set; }
        public override bool autoShowFilterDialog { get; set; }
        public override bool applyGlobalFilters { get; set; }
        public override bool reOpenDialog { get; set; }
        public override bool allowBatchProcessing { get; set; }
        /// <summary>
        /// orderByType is free text paired with the long orderByFieldId; this class limits neither
        /// to any set of values.
        /// </summary>
        public override string orderByType { get; set; }
        public override long orderByFieldId { get; set; }
        public override long identityFieldId { get; set; }
        public override int columnWidth { get; set; }
        public override bool businessCardView { get; set; }
        public override bool autoOpenSingleEntry { get; set; }
        public override bool hideIndexTab { get; set; }
        public override bool showViewerFirst { get; set; }
        public override long scheduleDisplayFieldId { get; set; }
        public override bool autoOpenScheduleIndex { get; set; }
        public override bool openScheduleIndexAfterMove { get; set; }
        public override bool hideEmptyRows { get; set; }
        public override long scheduleColorFieldId { get; set; }
        public override long scheduleHighlightFieldId { get; set; }
        public override long lockFieldId { get; set; }
        public override bool allowOpenWhenLocked { get; set; }
        public override bool allowMove { get; set; }
        public override bool allowCopy { get; set; }
        public override bool allowDelete { get; set; }
        public override bool showUnmappedScheduleEntries { get; set; }
        public override bool showOldScheduleEntries { get; set; }
        public override bool forceRefresh { get; set; }
        public override string scheduleType { get; set; }
        public override int scheduleCols { get; set; }
        public override bool scheduleReferenceIsPeriod { get; set; }
        public override long scheduleReferenceTargetFieldId { get; set; }
        public override long scheduleReferenceTargetFieldToId { get; set; }
        public override string scheduleWeekendHandling { get; set; }
        public override bool compactView { get; set; }
        public override bool showElementStateActions { get; set; }
        public override long defaultLeftViewId { get; set; }
        public override long defaultRightViewId { get; set; }
        public override long searchFieldId { get; set; }
        public override long searchFieldTwoId { get; set; }
        public override string groupIcon { get; set; }
        public override bool allowQRScanner { get; set; }
        public override bool allowBulkCreate { get; set; }
        /// <summary>
        /// viewerMode is an int while viewerType is a string; they are separate columns and nothing
        /// here keeps them consistent with each other.
        /// </summary>
        public override int viewerMode { get; set; }
    }
}
