/*
 * Holds one stored record as a case-insensitive dictionary from field name to value. Committed
 * values sit in the base dictionary, while edits made through the tracking indexer collect in
 * TemporaryChanges until ApplyChanges merges them. Reads prefer a pending change over the
 * committed value, and a write that restores the committed value drops the pending change again.
 * Update, InsertLocalAsync and CommitOnline each merge pending changes before handing the entry to
 * the table or web service, while RequeryAsync and QueryFilesAsync pull data from the web service.
 * Every instance registers a weak reference in a shared static list so ElementIdUpdated can re-key
 * live entries after a sync.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Rules;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SelriVex.Storage
{
	public class Entry : Dictionary<string, object>, IFieldDataProvider
	{
		/// <summary>
		/// Static list holding active instances.
		/// <para>
		/// Entries may be updated as a result of a sync.
		/// Thus, we have to update all instances to be up-to-date!!
		/// </para>
		/// </summary>
		private static readonly List<WeakReference<Entry>> _activeEntries = new List<WeakReference<Entry>>();
		public delegate void LoadFilesEvent();

		public enum FieldChangedFlag
		{
			NoChange = 0,
			Rule = 1,
			ForeignField = 2,
			User = 3,
			Unknown = 4
		}

		/// <summary>Related context</summary>
		public EcmContext Context { get; }
		public Table StorageTable { get; protected set; }
		public bool OnlineData { get; private set; }

		/// <summary>
		/// Dict with temporary changes.
		/// <para>Will be freed on commit.</para>
		/// </summary>
		private Dictionary<string, object> _temporaryChanges = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Pending edits keyed case-insensitively like the entry itself; a key here shadows the
		/// committed value for non-direct reads.
		/// </summary>
		public Dictionary<string, object> TemporaryChanges
		{
			get { return _temporaryChanges; }
		}

		public bool HasChanges { get { return TemporaryChanges.Any(); } }

		/// <summary>
		/// Records which kind of source last wrote each field through the tracking indexer; it is
		/// set even when the write produced no pending change, and it is cleared together with the
		/// changes.
		/// </summary>
		private Dictionary<string, FieldChangedFlag> ChangedFlags
		{
			get { return _changedFlags; }
		}

		private Dictionary<string, FieldChangedFlag> _changedFlags = new Dictionary<string, FieldChangedFlag>();

		internal List<EcmClientAction> ElementActions { get; set; }

		public List<EcmClientFileInfo> Files { get; set; }

		public bool HasFiles
		{
			get { return Files != null && Files.Any(); }
		}

		public event LoadFilesEvent LoadFiles;

		/// <summary>
		/// Runs only for online entries that have a remote element id. Each returned file info is
		/// stamped with this entry's element and definition ids before lookup. Files is replaced,
		/// and LoadFiles fires, only when the response lists at least one file, so an empty result
		/// keeps the previous list. A failed response throws with the fault code and text.
		/// </summary>
		public async Task QueryFilesAsync()
		{
			if (OnlineData && !IsLocal)
			{
				await Context.GetValidTokenAsync();
				var response = await WebServiceRequests.GetClientFiles(Context, StorageTable.IndexDefinition.remoteId, ElementId);
				if (response.successful)
				{
					List<EcmClientFileInfo> fileInfos = response.Select("fileInfos").ConvertTo<EcmClientFileInfo>(Context);
					foreach (EcmClientFileInfo fileInfo in fileInfos)
					{
						fileInfo.elementId = ElementId;
						fileInfo.definitionId = StorageTable.IndexDefinition.remoteId;
						fileInfo.onlineCache = true;
						DocumentFile.FindFile(fileInfo);
					}
					if (fileInfos != null && fileInfos.Count > 0)
					{
						Files = fileInfos;
						LoadFiles?.Invoke();
					}
				}
				else
				{
					throw new Exception("Webservice: (" + response.faultcode + ") " + response.faultstring);
				}
			}
		}

		/// <summary>
		/// Initialisation from storage table with empty element id.
		/// </summary>
		/// <param name="storageTable"></param>
		public Entry(Table storageTable, bool onlineData) : base(StringComparer.InvariantCultureIgnoreCase)
		{
			this.StorageTable = storageTable ?? throw new ArgumentNullException("StorageTable");
			this.OnlineData = onlineData;
			this.Context = StorageTable.Context;

			lock (_activeEntries) _activeEntries.Add(new WeakReference<Entry>(this));
		}

		/// <summary>
		/// Values from the element are written straight into the base dictionary after sanitising,
		/// so they count as committed values and not as pending changes.
		/// </summary>
		public Entry(Table storageTable, EcmClientDataElement element, bool onlineData) : base(StringComparer.InvariantCultureIgnoreCase)
		{
			this.StorageTable = storageTable ?? throw new ArgumentNullException("StorageTable");
			this.OnlineData = onlineData;
			this.Context = StorageTable.Context;
			this.ElementId = element.elementId;

			lock (_activeEntries) _activeEntries.Add(new WeakReference<Entry>(this));

			element.Values.ForEach((value) =>
			{
				EcmFieldDefinition ecmFieldDef = new Func<EcmFieldDefinition>(() =>
				{
					// If searching the table's field list throws, the definition is looked up by
					// remote id through the context instead.
					try
					{
						return storageTable.IndexDefinition.Fields.Find(x => x.remoteId == value.ecmFieldId);
					}
					catch (Exception)
					{
						return EcmFieldDefinition.QueryByRemoteId(Context, value.ecmFieldId);
					}
				})();

				// Values whose field definition cannot be resolved are logged and skipped, so the
				// entry may hold fewer fields than the element delivered.
				if (ecmFieldDef != null)
				{
					base[ecmFieldDef.name] =
						ValueComparator.SanitizeData(Context, value.value, storageTable.GetField(ecmFieldDef.name));
				}
				else
				{
					Log.Warn(LOG_CHANNEL.CORE,
						"[" + storageTable.IndexDefinition.name +
						"] EcmFieldDefinition with remoteId " +
						value.ecmFieldId + " (for value: " + value.value + ") not found.");
				}
			});
		}

		/// <summary>
		/// Table may be null here; with no table every non-null key is valid and values are stored
		/// without sanitising.
		/// </summary>
		public Entry(EcmContext context, bool onlineData, Table storageTable = null)
			: base(StringComparer.InvariantCultureIgnoreCase)
		{
			StorageTable = storageTable;
			Context = context ?? throw new ArgumentNullException("Context");
			OnlineData = onlineData;

			lock (_activeEntries) _activeEntries.Add(new WeakReference<Entry>(this));
		}

		/// <summary>
		/// Moves every live entry that still carries the old id onto the new one. The loop runs
		/// over a copy, because entries may be created meanwhile; collected instances are pruned
		/// afterwards.
		/// </summary>
		public static async Task ElementIdUpdated(string oldElementId, string newElementId, long? newAutoIncrement)
		{
			// cleanup weak refs
			var removeLst = new List<WeakReference<Entry>>();
			List<WeakReference<Entry>> activeEntries;
			lock (_activeEntries) activeEntries = new List<WeakReference<Entry>>(_activeEntries);

			foreach (var weakEntryRef in activeEntries)
			{
				if (weakEntryRef.TryGetTarget(out Entry entry))
				{
					if (entry.ElementId == oldElementId)
					{
						// Setting ElementId also rewrites the STORAGE_ELEMENT_ID value, so both
						// stay in step.
						entry.ElementId = newElementId;

						if (newAutoIncrement.HasValue)
						{
							EcmFieldDefinition ecmField = entry.StorageTable.IndexDefinition.FindAutoincrement();
							if (ecmField != null)
							{
								// This goes through the tracking indexer, so the new autoincrement
								// value lands in TemporaryChanges unless it equals the committed
								// value.
								entry[ecmField.name] = newAutoIncrement.Value;
							}
						}
					}
				}
				else
				{
					removeLst.Add(weakEntryRef);
				}
			}

			lock (_activeEntries)
			{
				foreach (var weakEntryRef in removeLst)
				{
					_activeEntries.Remove(weakEntryRef);
				}
			}
		}

		/// <summary>
		/// Pending values overwrite existing keys; a key not yet present is added only if the table
		/// defines that field, otherwise it is dropped. Both pending changes and change flags are
		/// cleared afterwards, so a second call does nothing.
		/// </summary>
		public void ApplyChanges()
		{
			foreach (var (columnKey, value) in TemporaryChanges)
			{
				if (ContainsKey(columnKey))
				{
					base[columnKey] = value;
				}
				else if (FieldExists(columnKey))
				{
					Add(columnKey, value);
				}
			}

			RevertChanges();
			ResetChangedFlags();
		}

		public void RevertChanges()
		{
			TemporaryChanges.Clear();
		}

		public void ResetChangedFlags()
		{
			ChangedFlags.Clear();
		}

		private string _ElementId = null;

		/// <summary>
		/// The getter prefers the backing field and falls back to the STORAGE_ELEMENT_ID value,
		/// which covers entries whose id arrived only as data. The setter writes both places.
		/// </summary>
		public string ElementId
		{
			get
			{
				if (_ElementId != null)
				{
					return _ElementId;
				}
				else if (ContainsKey("STORAGE_ELEMENT_ID"))
				{
					return this["STORAGE_ELEMENT_ID"]?.ToString();
				}
				else
				{
					return null;
				}
			}

			set
			{
				_ElementId = value;

				if (!ContainsKey("STORAGE_ELEMENT_ID"))
				{
					Add("STORAGE_ELEMENT_ID", value);
				}
				else
				{
					// For an existing STORAGE_ELEMENT_ID key the indexer passes IsValidKey and
					// writes the base dictionary directly, bypassing change tracking.
					this["STORAGE_ELEMENT_ID"] = value;
				}
			}
		}

		/// <summary>
		/// Null, empty, or an id starting with "LOCAL" all mean the entry has no remote counterpart
		/// yet.
		/// </summary>
		public bool IsLocal
		{
			get
			{
				if (ElementId == null)
				{
					return true;
				}
				else if (ElementId == "")
				{
					return true;
				}
				else if (ElementId.StartsWith("LOCAL"))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public void AlterElementId(string elementId)
		{
			// The old id must be read before the setter overwrites it, because the table needs
			// both ids to re-key its stored copy.
			var oldElementId = ElementId;
			ElementId = elementId;
			StorageTable.AlterElementId(oldElementId, ElementId);
		}

		/// <summary>
		/// Returns the committed value and ignores any pending change; missing keys give null.
		/// </summary>
		public object GetInitialValue(string index)
		{
			if (ContainsKey(index))
			{
				return base[index];
			}

			return null;
		}

		public object this[string index, FieldChangedFlag changedFlag, string info = ""]
		{
			get
			{
				return this[index, false, changedFlag];
			}

			set
			{
				this[index, false, changedFlag] = value;
			}
		}

		/// <summary>
		/// A null definition passes a null name on to the string indexer.
		/// </summary>
		public object this[EcmFieldDefinition index, bool direct = false, FieldChangedFlag changedFlag = FieldChangedFlag.Unknown]
		{
			get
			{
				return this[index?.name, direct, changedFlag];
			}
		}

		public object this[string index, bool direct = false, FieldChangedFlag changedFlag = FieldChangedFlag.Unknown]
		{
			get
			{
				// Direct reads skip pending changes and show only the committed value.
				if (direct)
				{
					return ContainsKey(index) ? base[index] : null;
				}
				else if (TemporaryChanges.ContainsKey(index))
				{
					return TemporaryChanges[index];
				}
				else
				{
					return ContainsKey(index) ? base[index] : null;
				}
			}

			set
			{
				// Direct writes go to the base dictionary without tracking; every field except
				// STORAGE_ELEMENT_ID is sanitised against the table's field type first.
				if (direct)
				{
					if (index == "STORAGE_ELEMENT_ID")
					{
						base[index] = value;
					}
					else
					{
						base[index] =
							StorageTable != null
								? ValueComparator.SanitizeData(Context, value, StorageTable.GetField(index))
								: value;
					}
				}
				else if (IsValidKey(index))
				{
					if (index == "STORAGE_ELEMENT_ID")
					{
						base[index] = value;
					}
					else
					{
						var field = StorageTable?.GetField(index);
						if (StorageTable != null)
						{
							value = ValueComparator.SanitizeData(Context, value, field);
						}

						// The flag is recorded before deciding whether the value actually differs.
						ChangedFlags[index] = changedFlag;

						// Example: committed "5"; writing "6" adds a pending "6", writing "7"
						// replaces it, writing "5" again removes the pending entry because it now
						// matches the committed value.
						if (TemporaryChanges.ContainsKey(index))
						{
							if (ContainsKey(index) && EqualInValue(Context, base[index], value, field))
							{
								TemporaryChanges.Remove(index);
							}
							else
							{
								TemporaryChanges[index] = value;
							}
						}
						else if (
							(!ContainsKey(index) && !EqualNullValue(value))
							|| (ContainsKey(index) && !EqualInValue(Context, base[index], value, field))
						)
						{
							TemporaryChanges.Add(index, value);
						}
					}
				}
				else
				{
					// Keys unknown to both the entry and its table are rejected instead of being
					// silently stored.
					throw new KeyNotFoundException();
				}
			}
		}

		public bool IsValidKey(string index)
		{
			// Without a storage table every non-null key is accepted.
			return index != null && (StorageTable == null || ContainsKey(index) || StorageTable.ContainsField(index));
		}

		/// <summary>
		/// Takes the context from the field definition and wraps the definition in a Field before
		/// comparing.
		/// </summary>
		public static bool EqualInValue(object o1, object o2, EcmFieldDefinition ecmField)
		{
			EcmContext context = ecmField.Context;
			return EqualInValue(context, o1, o2, new Field(ecmField));
		}

		public static bool EqualInValue(EcmContext context, object o1, object o2, Field field)
		{
			// Null-like values are normalised to null first, so for example int 0 and null compare
			// equal, as do "  " and null for a text field.
			if (EqualNullValue(o1, field.FieldType))
				o1 = null;

			if (EqualNullValue(o2, field.FieldType))
				o2 = null;

			// Reference comparison here only catches identical objects or two nulls; equal boxed
			// numbers fall through to the formatted comparison below.
			if (o1 == o2)
				return true;
			else if (o1 == null || o2 == null)
				return false;

			// Multi values are compared order-independently: "b;a" and "a;b" split and sort to the
			// same list and count as equal.
			if (field.IsMulti && o1 is string && o2 is string)
			{
				// NOTE: multi values are separated with ';', but it is possible for string values
				// to store this character also in single mode

				List<string> lst1 =
					((string)o1)
					.Split(';')
					.OrderBy(q => q)
					.ToList();
				List<string> lst2 =
					((string)o2)
					.Split(';')
					.OrderBy(q => q)
					.ToList();

				return lst1.SequenceEqual(lst2);
			}
			else
			{
				// Both values are sanitised to the field's type and formatted with the context, so
				// "1.0" and 1 may match if they format identically.
				var value1 = ValueComparator.SanitizeData(context, o1, field);
				var value2 = ValueComparator.SanitizeData(context, o2, field);

				var fo1 = value1.Format(context);
				var fo2 = value2.Format(context);

				return fo1 == fo2;
			}
		}

		/// <summary>
		/// Zero of type int, float or double is null-like. For numeric field types any text that
		/// parses to 0, such as "0.00", counts as null, and so does text that does not parse as a
		/// number at all. Other values are null-like when their text is empty or whitespace.
		/// </summary>
		public static bool EqualNullValue(object o, DataType type = DataType.UNKNOWN)
		{
			if (o == null)
				return true;
			else if (o is int && (int)o == 0)
				return true;
			else if (o is float && (float)o == 0f)
				return true;
			else if (o is double && (double)o == 0d)
				return true;
			else if (type.IsNumber())
			{
				if (double.TryParse(o.ToString(), out double val))
				{
					return val == 0;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return string.IsNullOrWhiteSpace(o.ToString());
			}
		}

		public string GetDisplayValue(EcmFieldDefinition ecmField, bool initialValue = false)
		{
			return GetDisplayValue(ecmField.name, initialValue, ecmField);
		}

		/// <summary>
		/// Null values display as an empty string. Without a matching table field the value is
		/// formatted through the definition, and the unit is appended after a space when set.
		/// </summary>
		public string GetDisplayValue(string index, bool initialValue = false, EcmFieldDefinition ecmField = null)
		{
			var value = initialValue ? GetInitialValue(index) : this[index];

			if (value == null)
			{
				return "";
			}

			var storageField = StorageTable?.Fields.Find(f => f.Name == index);

			if (storageField == null)
			{
				return value.Format(ecmField) + (string.IsNullOrEmpty(ecmField?.unit) ? null : " " + ecmField.unit);
			}

			if (storageField.FieldType == DataType.DATE
			    || storageField.FieldType == DataType.TIME
			    || storageField.FieldType == DataType.DATETIME)
			{
				// The pattern binds an existing DateTime to date, so no conversion is needed in
				// this branch; text values try the context's formatter first, then general
				// parsing, and unparseable text is shown as it is.
				if (value is DateTime date)
				{
				}
				else if (!Context.ValueFormatter.TryParseDateTime(value.ToString(), out date))
				{
					if (!DateTime.TryParse(value.ToString(), out date))
					{
						return value.ToString();
					}
				}

				if (storageField.FieldType == DataType.DATE)
				{
					return date.FormatDate(Context);
				}
				else if (storageField.FieldType == DataType.TIME)
				{
					return date.FormatTime(Context);
				}
				else if (storageField.FieldType == DataType.DATETIME)
				{
					return date.Format(Context);
				}
			}
			else if (storageField.FieldType == DataType.BOOLEAN)
			{
				return Context.ValueFormatter.FormatBool((bool)value);
			}

			// Formatting uses the field definition when given, so its settings win over the
			// context defaults.
			StringBuilder sb = new StringBuilder();

			if (ecmField != null)
			{
				sb.Append(value.Format(ecmField));
			}
			else
			{
				sb.Append(value.Format(Context));
			}

			if (!string.IsNullOrEmpty(ecmField?.unit))
			{
				sb.Append(" " + ecmField?.unit);
			}

			return sb.ToString();
		}

		/// <summary>
		/// With temporary false the other values overwrite committed data directly; with true they
		/// become pending changes through the tracking indexer.
		/// </summary>
		public void ApplyDiff(EntryDiff diff, bool temporary = false)
		{
			foreach (var fieldDiff in diff.FieldDiffs)
			{
				this[fieldDiff.FieldName, direct: !temporary] = fieldDiff.OtherValue;
			}
		}

		/// <summary>
		/// Forcibly convert to long.
		/// </summary>
		public long ForceLong(string key)
		{
			return Parser.ForceLong(this[key]);
		}

		/// <summary>
		/// Forcibly convert to double.
		/// </summary>
		public double ForceDouble(string key)
		{
			return Parser.ForceDouble(this[key]);
		}

		public void Update()
		{
			ApplyChanges();
			StorageTable.Update(this, true);
		}

		public async Task InsertLocalAsync(Entry parent = null)
		{
			ApplyChanges();
			await StorageTable.InsertLocalAsync(this, parent);
		}

		/// <summary>
		/// Pending changes are merged before the definition check, so they stay merged even when
		/// the commit is abandoned. A given file is uploaded before the data commit, and the
		/// element id returned by the commit replaces the current one.
		/// </summary>
		public async Task CommitOnline(EcmClientFileInfo file = null)
		{
			ApplyChanges();

			if (EcmIndexDefinition.QueryById(Context, StorageTable.DefinitionId) == null)
			{
				Log.Error(LOG_CHANNEL.CORE,
					"Entry.CommitOnline: could not commit entry into " + StorageTable.Name + "! EcmIndexDefinition == null (Def ID: " +
					StorageTable.DefinitionId + ")");
				return;
			}

			var localEntry = new EcmLocalEntry(Context) { elementId = ElementId, ecmIndexDefinitionRemoteId = StorageTable.IndexDefinition.remoteId };

			if (file != null)
			{
				await localEntry.UploadFile(file);
			}

			EcmCommitStatus result = await localEntry.CommitData(this, file);
			ElementId = result.elementId;
		}

		public bool FieldExists(string key)
		{
			if (StorageTable == null)
			{
				return true;
			}
			else
			{
				return StorageTable.ContainsField(key);
			}
		}

		public async Task RequeryAsync(bool withFieldData = true, bool withFiles = true, bool withActions = true)
		{
			// Local entries have no remote element id to query, so they are rejected up front.
			if (IsLocal)
			{
				throw new StorageException("Cannot requery local entry! Entry does not provide remote elementId.", this);
			}

			EcmIndexDefinition indexDef = StorageTable.IndexDefinition ?? throw new StorageException("IndexDefinition == null", this);
			string elementId = !string.IsNullOrWhiteSpace(ElementId) ? ElementId : throw new StorageException("Entry does not provide elementId!", this);

			await Context.GetValidTokenAsync();

			var response = await WebServiceRequests.GetClientDocument(Context, indexDef.remoteId, elementId);

			response.ThrowOnError();

			var node = response.SelectSingle("ecmClientDataElement");

			if (node == null)
			{
				throw new SyncException("Requery did not deliver entry.", response);
			}

			EcmClientDataElement ecmClientDataElement = node.ConvertTo<EcmClientDataElement>(Context);

			// Full data requery discards pending changes, flags and all committed values,
			// including STORAGE_ELEMENT_ID.
			if (withFieldData)
			{
				TemporaryChanges.Clear();
				ChangedFlags.Clear();
				base.Clear();
			}

			// Reassigning the id restores the STORAGE_ELEMENT_ID key that Clear removed.
			ElementId = elementId;

			if (withActions)
			{
				// Only actions whose IsAvailable check passes are kept.
				this.ElementActions = ecmClientDataElement.Actions.Where(a => a.IsAvailable()).ToList();
			}

			if (withFiles)
			{
				Files = ecmClientDataElement.Files;
			}

			if (withFieldData)
			{
				ecmClientDataElement.Values.ForEach(value =>
				{
					EcmFieldDefinition ecmFieldDef = EcmFieldDefinition.QueryByRemoteId(this.Context, value.ecmFieldId);
					string fieldName = ecmFieldDef?.name;

					// Values whose field definition is unknown yield a null name, which IsValidKey
					// rejects, so they are skipped. Accepted values are stored directly as
					// committed data.
					if (IsValidKey(fieldName))
					{
						this[fieldName, direct: true] = value.value;
					}
				});
				// Entries backed by the local store are written back so the local copy matches the
				// server.
				if (!OnlineData)
				{
					StorageTable.Update(this, false);
				}
			}
		}

		/// <summary>
		/// Builds a diff of pending changes against committed values, keeping only fields whose
		/// displayed text differs; a change from 1 to 1.0 that formats the same is left out.
		/// </summary>
		public EntryDiff MakeTemporaryDiff()
		{
			var diff = new EntryDiff(this);

			foreach (var pair in TemporaryChanges)
			{
				string localValue = GetDisplayValue(pair.Key, initialValue: true);
				string otherValue = GetDisplayValue(pair.Key, initialValue: false);

				if (localValue != otherValue)
				{
					diff.FieldDiffs.Add(new EntryDiff.FieldDiff()
					{
						FieldName = pair.Key,
						LocalValue = GetInitialValue(pair.Key),
						LocalDisplayValue = localValue,
						OtherValue = pair.Value,
						OtherDisplayValue = otherValue,
					});
				}
			}

			return diff;
		}

		/// <summary>
		/// Enumerates the base dictionary only, so pending changes are not included.
		/// </summary>
		IEnumerator<KeyValuePair<string, object>> IFieldDataProvider.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Returns null when the entry has no table or the table has no field with that name.
		/// </summary>
		public DataType? GetDataType(string fieldName)
		{
			return StorageTable?.Fields.FirstOrDefault(f => f.Name == fieldName)?.FieldType;
		}

		public override string ToString()
		{
			return base.ToString() + " eId: " + ElementId + " local:" + IsLocal.ToString();
		}
	}
}
