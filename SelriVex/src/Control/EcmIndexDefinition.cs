/*
 * Describes one index definition and its fields, and runs counts and queries against its data
 * either online through the web service or offline through the local storage table. Persisted
 * values are read and written straight through the wrapped DAO. The field list and the detection
 * of map-size, pin and tile-prefix fields are computed on first access and cached, so later
 * changes to the stored field definitions are not seen by the same instance. Queries and counts
 * are routed by an online flag, and online requests first refresh the context token.
 * CheckForChangesAsync and GetAllNotInSyncOfflineDefinitions decide which definitions still have
 * to be synchronised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Storage;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.WebService;

namespace SelriVex.Control {
	public class EcmIndexDefinition : EcmControl<EcmIndexDefinitionDao, EcmIndexDefinition> {
		/// <summary>
		/// Cache for Fields, filled on first access and never reloaded.
		/// </summary>
		private List<EcmFieldDefinition> fields;
		private EcmFieldDefinition mapWidthField;
		private EcmFieldDefinition mapHeightField;
		/// <summary>
		/// Null means detection has not run yet; HasMapSizes fills it together with mapWidthField
		/// and mapHeightField.
		/// </summary>
		public bool? hasMapSizes;
		private EcmFieldDefinition pinXField;
		private EcmFieldDefinition pinYField;
		private bool? isPinSource;
		private EcmClientMask defaultOfflineMask;
		private EcmFieldDefinition tilePrefixField;
		private bool? hasTilePrefix;

		public EcmIndexDefinition( EcmContext context, EcmIndexDefinitionDao dao ) : base( context, dao ) { }

		public EcmIndexDefinition( EcmContext context ) : base( context, context.DaoProvider.EcmIndexDefinitionDaoInstance() ) { }

		public override long Id { get => DAO.id; set => DAO.id = value; }

		[WebServiceRequests.SOAP] public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }

		[WebServiceRequests.SOAP] public long defaultMaskId { get => DAO.defaultMaskId; set => DAO.defaultMaskId = value; }

		[WebServiceRequests.SOAP] public bool inSync { get => DAO.inSync; set => DAO.inSync = value; }

		[WebServiceRequests.SOAP] public bool allowSync { get => DAO.allowSync; set => DAO.allowSync = value; }

		[WebServiceRequests.SOAP] public string name { get => DAO.name; set => DAO.name = value; }

		[WebServiceRequests.SOAP] public long barcodeFieldId { get => DAO.barcodeFieldId; set => DAO.barcodeFieldId = value; }

		/// <summary>
		/// Loads the field definitions whose parent is this definition's local DAO id, not its
		/// remoteId.
		/// </summary>
		[WebServiceRequests.SOAP( "fields" )] public List<EcmFieldDefinition> Fields => fields ??= EcmControl<EcmFieldDefinitionDao, EcmFieldDefinition>.QueryByParent( Context, DAO.id ).ToList();

		/// <summary>
		/// Resolves the archive that belongs to a row through its tile-prefix value. With prefix
		/// "A12" it looks for a file info named "A12.zip" and falls back to "BP_A12.zip". It
		/// returns null when there is no prefix field, the value is empty, neither name exists, or
		/// any step throws.
		/// </summary>
		public EcmClientFileInfo GetExternalFileInfo( Entry data ) {
			if ( !HasTilePrefix ) return null;
			/*
			 *	The index might have a tileprefix field,
			 *	but the table is counted as not having a tile prefix,
			 *	if the specified field is empty.
			 */
			try {
				// Any exception from reading the row value is caught below, logged and turned into
				// null.
				object tilePrefixValue = data[TilePrefixField.name];
				string tilePrefix = tilePrefixValue?.ToString();
				if ( string.IsNullOrEmpty( tilePrefix ) ) return null;

				EcmClientFileInfo fileInfo = EcmControl<EcmClientFileInfoDao, EcmClientFileInfo>.QuerySingleBy( Context, "name", tilePrefix + ".zip" );
				if ( fileInfo == null )
					fileInfo = EcmControl<EcmClientFileInfoDao, EcmClientFileInfo>.QuerySingleBy( Context, "name", "BP_" + tilePrefix + ".zip" );

				return fileInfo;
			} catch ( Exception e ) {
				Logger.Log.Error( Logger.LOG_CHANNEL.CORE, "From GetExternalFileInfo(Storage.Entry):", e );
				return null;
			}
		}

		public string lastSync { get => DAO.lastSync; set => DAO.lastSync = value; }

		/// <summary>
		/// Counts as synced only when lastSync holds non-whitespace text.
		/// </summary>
		public bool HasSync => !string.IsNullOrWhiteSpace( lastSync );

		/// <summary>
		/// Backed by the DAO's syncError flag, so setting NeedSync marks the definition as failed
		/// for GetAllNotInSyncOfflineDefinitions.
		/// </summary>
		public bool NeedSync { get => DAO.syncError; set => DAO.syncError = value; }

		public Table ToStorageTable() {
			return new Table( this );
		}

		/// <summary>
		/// Looks the definition up again by remoteId and returns its first AUTOINCREMENT field.
		/// When there are several, it logs a warning and uses the first. When there are none, it
		/// returns null and breaks into an attached debugger.
		/// </summary>
		public EcmFieldDefinition FindAutoincrement() {
			EcmIndexDefinition indexDef = QueryBy(Context, "remoteId", remoteId).FirstOrDefault();
			IEnumerable<EcmFieldDefinition> autoIncrementFields = EcmControl<EcmFieldDefinitionDao, EcmFieldDefinition>.QueryBy(Context, new[] { "EcmIndexDefinitionId", "type" }, indexDef.Id, "AUTOINCREMENT");
			if ( autoIncrementFields.Count() > 1 )
				Logger.Log.Warn( Logger.LOG_CHANNEL.CORE, "EcmIndexDefinition remoteId[" + remoteId + "] (" + name + ") has multiple AUTOINCREMENTs! Using field: " + autoIncrementFields.First().name );
			EcmFieldDefinition autoIncrementField = autoIncrementFields.FirstOrDefault();
			if ( autoIncrementField == null && System.Diagnostics.Debugger.IsAttached )
				System.Diagnostics.Debugger.Break();
			return autoIncrementField;
		}

		public List<EcmFieldDefinition> FindForeignOf( EcmIndexDefinition foreignIndexDefinition ) {
			return FindForeignOf( foreignIndexDefinition.Id );
		}
		/// <summary>
		/// Returns the fields of this index whose lookupFieldId equals the remoteId of an
		/// AUTOINCREMENT field in the target index. Each matching field is then reloaded by id as a
		/// full field definition.
		/// </summary>
		public List<EcmFieldDefinition> FindForeignOf( long foreignIndexDefinitionId ) {
			const string query = "select "
			                     + "field.id as fieldId, field.EcmIndexDefinitionId as indexId, field.name as fieldName, indexDef.id as targetIndexId, indexDef.name as targetDefinitionName "
			                     + "from EcmFieldDefinitionDao as field "
			                     + "join EcmIndexDefinitionDao as indexDef "
			                     + "on indexDef.id = ("
			                     + "select EcmIndexDefinitionId from EcmFieldDefinitionDao where remoteId = field.lookupFieldId and type = 'AUTOINCREMENT'"
			                     + ") "
			                     + "and indexId = ? and targetIndexId = ? ";
			// The arguments fill the two placeholders in order: this definition's Id as indexId,
			// then the target as targetIndexId.
			IEnumerable<FindForeignQueryResult> result = Database.ExplicitQuery<FindForeignQueryResult>(query, Id, foreignIndexDefinitionId);
			// No match yields null rather than an empty list, so callers must check for null.
			if ( !result.Any() )
				return null;

			return result
				.Select(result => EcmControl<EcmFieldDefinitionDao, EcmFieldDefinition>.QueryById(Context, result.fieldId))
				.ToList();
		}

		/// <summary>
		/// Reading HasMapSizes first runs detection, which fills the backing field before it is
		/// returned.
		/// </summary>
		public EcmFieldDefinition MapWidthField {
			get {
				if ( !HasMapSizes )
					return null;
				return mapWidthField;
			}
		}

		/// <summary>
		/// Null unless both a width and a height field were found.
		/// </summary>
		public string MapWidthFieldName {
			get {
				if ( !HasMapSizes )
					return null;
				return mapWidthField.name;
			}
		}

		public EcmFieldDefinition MapHeightField {
			get {
				if ( !HasMapSizes )
					return null;
				return mapHeightField;
			}
		}

		public string MapHeightFieldName {
			get {
				if ( !HasMapSizes )
					return null;
				return mapHeightField.name;
			}
		}

		/// <summary>
		/// Matches field names case-insensitively: "width" or "breite" for width, "height" or
		/// "hoehe" for height. A later matching field replaces an earlier one. The result turns
		/// true only once both are set, and is then cached.
		/// </summary>
		public bool HasMapSizes {
			get {
				if ( !hasMapSizes.HasValue ) {
					hasMapSizes = false;
					foreach ( EcmFieldDefinition field in Fields ) {
						if ( field.name.ToLower() == "width" )
							mapWidthField = field;
						if ( field.name.ToLower() == "breite" )
							mapWidthField = field;
						if ( field.name.ToLower() == "height" )
							mapHeightField = field;
						if ( field.name.ToLower() == "hoehe" )
							mapHeightField = field;
						if ( mapWidthField != null && mapHeightField != null ) hasMapSizes = true;
					}
				}
				return hasMapSizes.Value;
			}
		}

		/// <summary>
		/// Goes through IsPinSource so the backing field is detected before it is read.
		/// </summary>
		public EcmFieldDefinition PinXField {
			get {
				if ( !IsPinSource )
					return null;
				return pinXField;
			}
		}

		/// <summary>
		/// Null unless both an X and a Y field were found.
		/// </summary>
		public string PinXFieldName {
			get {
				if ( !IsPinSource )
					return null;
				return pinXField.name;
			}
		}

		public EcmFieldDefinition PinYField {
			get {
				if ( !IsPinSource )
					return null;
				return pinYField;
			}
		}

		public string PinYFieldName {
			get {
				if ( !IsPinSource )
					return null;
				return pinYField.name;
			}
		}

		/// <summary>
		/// Works like HasMapSizes: "xpos" or "positionx" marks X and "ypos" or "positiony" marks Y.
		/// It needs both, and the result is cached after the first scan.
		/// </summary>
		public bool IsPinSource {
			get {
				if ( !isPinSource.HasValue ) {
					isPinSource = false;
					foreach ( EcmFieldDefinition field in Fields ) {
						if ( field.name.ToLower() == "xpos" )
							pinXField = field;
						if ( field.name.ToLower() == "positionx" )
							pinXField = field;
						if ( field.name.ToLower() == "ypos" )
							pinYField = field;
						if ( field.name.ToLower() == "positiony" )
							pinYField = field;
						if ( pinXField != null && pinYField != null ) isPinSource = true;
					}
				}
				return isPinSource.Value;
			}
		}

		/// <summary>
		/// Loaded by remoteId from defaultMaskId. A null result is not cached, so each access
		/// queries again until a mask is found.
		/// </summary>
		public EcmClientMask DefaultOfflineMask {
			get {
				if ( defaultOfflineMask == null )
					defaultOfflineMask = EcmControl<EcmClientMaskDao, EcmClientMask>.QueryByRemoteId( Context, defaultMaskId );
				return defaultOfflineMask;
			}
		}

		public EcmFieldDefinition TilePrefixField {
			get {
				if ( !HasTilePrefix )
					return null;
				return tilePrefixField;
			}
		}

		/// <summary>
		/// Accepts eight lower-cased spellings of the prefix field name; when several fields match,
		/// the last one in Fields wins. The result is cached as true or false after one scan.
		/// </summary>
		public bool HasTilePrefix {
			get {
				if ( !hasTilePrefix.HasValue ) {
					foreach ( EcmFieldDefinition field in Fields ) {
						if ( field.name.ToLower() == "tileprefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "tile_prefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "titleprefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "title_prefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "titelprefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "titel_prefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "kachelprefix" )
							tilePrefixField = field;
						if ( field.name.ToLower() == "kachel_prefix" )
							tilePrefixField = field;
					}
					hasTilePrefix = tilePrefixField != null;
				}
				return hasTilePrefix.Value;
			}
		}

		/// <summary>
		/// Null when no field is flagged as primary key.
		/// </summary>
		public EcmFieldDefinition GetPrimaryKeyFieldDefinition() {
			return Fields.FirstOrDefault( field => field.isPrimaryKey );
		}

		/// <summary>
		/// Web service requests identify fields by their server remoteId, while offline queries use
		/// MakeFieldNames instead.
		/// </summary>
		private long[] MakeFieldIds( List<EcmFieldDefinition> fields ) {
			long[] fieldIds = new long[fields.Count];
			for ( int i = 0; i < fields.Count; i++ ) {
				EcmFieldDefinition field = fields[i];
				fieldIds[i] = field.remoteId;
			}
			return fieldIds;
		}

		private List<string> MakeFieldNames( List<EcmFieldDefinition> fields ) {
			List<string> fieldNames = new List<string>( fields.Count );
			for ( int i = 0; i < fields.Count; i++ ) {
				fieldNames.Add(fields[i].name);
			}
			return fieldNames;
		}

		/// <summary>
		/// The offline branch ignores applyOfflineFitlers.
		/// </summary>
		public async Task<long> Count( EcmClientFilterGroup filterGroup, bool online, bool applyOfflineFitlers, List<EcmFieldDefinition> groupFields = null, CancellationToken? token = null ) {
			return online ? await CountOnline( filterGroup, groupFields, applyOfflineFitlers, token ) : await CountOffline( filterGroup, groupFields, token );
		}

		/// <summary>
		/// Translates server field ids into local definitions. Ids without a local definition are
		/// dropped silently, so a list of unknown ids gives an empty selection, while a null list
		/// selects all Fields.
		/// </summary>
		public Task<List<Entry>> Query( EcmClientFilterGroup filterGroup, List<long> longFields, bool online, long offset, int count, bool applyOfflineFitlers, bool grouping = false, EcmClientSort orderBy = null, CancellationToken? token = null ) {
			List<EcmFieldDefinition> selectedFields = null;
			if ( longFields != null ) {
				selectedFields = new List<EcmFieldDefinition>();
				foreach ( long l in longFields ) {
					EcmFieldDefinition ecmFieldDefinition = EcmControl<EcmFieldDefinitionDao, EcmFieldDefinition>.QueryByRemoteId(Context, l);
					if ( ecmFieldDefinition != null )
						selectedFields.Add( ecmFieldDefinition );
				}
			}
			return Query(filterGroup, longFields == null ? Fields : selectedFields, online, offset, count, applyOfflineFitlers, grouping, orderBy, token);
		}

		public async Task<List<Entry>> Query( EcmClientFilterGroup filterGroup, List<EcmFieldDefinition> fields, bool online, long offset, int count, bool applyOfflineFitlers, bool grouping = false, EcmClientSort orderBy = null, CancellationToken? token = null ) {
			// The offline branch runs synchronously on the calling thread and is only wrapped in
			// the task.
			return online ? await QueryOnline( filterGroup, fields, offset, count, grouping, applyOfflineFitlers, orderBy, token ) : QueryOffline( filterGroup, fields, offset, count, grouping, orderBy, token );
		}

		public async Task<long> CountOffline( EcmClientFilterGroup filterGroup, List<EcmFieldDefinition> groupFields, CancellationToken? token = null ) {
			long count = 0;
			// The storage count runs on the thread pool; the token is not passed to it.
			await Task.Run(() => count = ToStorageTable().Count(filterGroup, groupFields));
			return count;
		}

		/// <summary>
		/// Returns -1 when the response reports an error or the count element is empty. A count
		/// text such as "42" becomes 42, and non-numeric text throws a SyncException.
		/// </summary>
		public async Task<long> CountOnline( EcmClientFilterGroup filterGroup, List<EcmFieldDefinition> groupFields, bool applyOfflineFitlers, CancellationToken? token = null ) {
			long[] groupings = null;
			if ( groupFields != null ) {
				groupings = new long[groupFields.Count];
				for ( int i = 0; i < groupFields.Count; i++ ) {
					groupings[i] = groupFields[i].remoteId;
				}
			}

			// The access token must be valid before the request is sent.
			await Context.GetValidTokenAsync();
			EcmServiceResponse response = await WebServiceRequests.GetDocumentCount(Context, remoteId, filterGroup, groupings, applyOfflineFitlers, token);
			try {
				response.ThrowOnError();
			} catch ( Exception ) {
				return -1;
			}
			string resultString = response.SelectSingle("count").InnerText;
			if ( string.IsNullOrEmpty(resultString) )
				return -1;
			else if ( long.TryParse(resultString, out long result) )
				return result;
			else
				throw new SyncException("Could not convert " + resultString + " to long");
		}

		/// <summary>
		/// A null field list passes null column names to the storage query. Each returned row then
		/// gets its non-online-cache files attached, at one lookup per row.
		/// </summary>
		public List<Entry> QueryOffline( EcmClientFilterGroup filterGroup, List<EcmFieldDefinition> fields, long offset, int count, bool grouping = false, EcmClientSort orderBy = null, CancellationToken? token = null ) {
			List<Entry> result = ToStorageTable().QueryAll(filterGroup, fields == null ? null : MakeFieldNames(fields), offset, count, grouping, orderBy);
			foreach ( Entry data in result ) {
				data.Files = EcmControl<EcmClientFileInfoDao, EcmClientFileInfo>.QueryBy(Context, new[] { "elementId", "onlineCache" }, data.ElementId, false).ToList();
			}
			return result;
		}

		/// <summary>
		/// A pending sync error counts as a change without asking the server. When
		/// Context.CheckCompatible(3, 4, 0) fails it reports no change, and a response without
		/// dataChanges throws.
		/// </summary>
		public async Task<bool> CheckForChangesAsync( CancellationToken? cancellationToken = null ) {
			if ( NeedSync )
				return true;
			if ( !Context.CheckCompatible( 3, 4, 0 ) )
				return false;

			await Context.GetValidTokenAsync();
			EcmServiceResponse response = await ErrorRecovery.TryWebService(() => WebServiceRequests.HasDataChanges(Context, remoteId, cancellationToken));
			response.ThrowOnError();
			string responseText = response.SelectSingleText("dataChanges");
			if ( string.IsNullOrEmpty(responseText) ) {
				throw new SyncException("No dataChanges field in response.", response);
			}
			return responseText.ToBool();
		}

		public EcmFieldDefinition FindElementIdField() {
			// Exact, case-sensitive match; null when the field is absent.
			return Fields.Find(f => f.name == "SYSELEMENTID");
		}

		/// <summary>
		/// Collects definitions that were never synced (lastSync null) or carry a sync error,
		/// keeping only those with allowSync set.
		/// </summary>
		public static IEnumerable<EcmIndexDefinition> GetAllNotInSyncOfflineDefinitions( EcmContext context ) {
			IEnumerable<EcmIndexDefinition> neverSynced = QueryByIsNull( context, "lastSync" );
			IEnumerable<EcmIndexDefinition> withSyncError = QueryBy( context, "syncError", "1" );

			return neverSynced.Concat(withSyncError)
				.Distinct() // Prevents duplicate if both conditions apply to the same entries.
				.Where(d => d.allowSync)
				.ToList();
		}

		/// <summary>
		/// Requests the given fields, or all Fields when null, by remoteId. With grouping on, the
		/// same field ids are also sent as grouping fields.
		/// </summary>
		public async Task<List<Entry>> QueryOnline( EcmClientFilterGroup filterGroup, List<EcmFieldDefinition> fields, long offset, int count, bool grouping, bool applyOfflineFitlers, EcmClientSort orderBy = null, CancellationToken? token = null ) {
			await Context.GetValidTokenAsync();
			EcmServiceResponse response = await WebServiceRequests.
				FindClientDocuments(Context, remoteId, fields == null ? MakeFieldIds(Fields) : MakeFieldIds(fields), grouping ? MakeFieldIds(fields == null ? Fields : fields) : null, filterGroup, orderBy, count, offset, applyOfflineFitlers, token);
			response.ThrowOnError();
			Storage.Table storageTable = ToStorageTable();

			
			XmlNodeList xmlNodeList = response.Select("ecmClientDataElements");
			// One storage table instance serves as the schema for every returned entry, and only
			// actions reporting IsAvailable are kept.
			return WebServiceRequests.ConvertTo<EcmClientDataElement>( Context, xmlNodeList ).Select( element => new Entry( storageTable, element, true ) {
				ElementId = element.elementId,
				ElementActions = element.Actions.Where( action => action.IsAvailable() ).ToList(),
				Files = element.Files
			} ).ToList();
		}

		/// <summary>
		/// The html flag only switches the line separator to &lt;br&gt;.
		/// </summary>
		public string ToInfoString( bool html = false ) {
			string newline = (html ? "<br>" : "\n");
			System.Text.StringBuilder sb = new();
			sb.Append( DebugUtils.MakePropertyList(this) + newline );

			sb.Append( "Fields:" + newline );
			foreach ( EcmFieldDefinition field in Fields ) {
				sb.Append( field.ToInfoString() + newline );
			}
			return sb.ToString();
		}

		public override string ToString() {
			return "[" + remoteId + "] " + name;
		}

		/// <summary>
		/// Row shape for the FindForeignOf query, so its property names must match the SQL column
		/// aliases. Id is fixed at 0 because rows are not stored records.
		/// </summary>
		private class FindForeignQueryResult : EcmDao {
			public long fieldId { get; set; }
			public long indexId { get; set; }
			public string fieldName { get; set; }
			public long targetIndexId { get; set; }
			public string targetDefinitionName { get; set; }

			public override long id { get => 0; set { } }
		}
	}
}
