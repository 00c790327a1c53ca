/*
 * Represents one storage table and runs the statements that StorageUtils builds on
 * Context.Database, using GenericQuery for reads and Execute for writes. A table is usually built
 * from an index definition, which gives its name, fields and definition id. Edits are tracked
 * through EcmLocalEntry records that tie an element id to the index definition's remote id. Update
 * adds such a record for entries that are not local, and InsertLocalAsync assigns a "LOCAL_" id
 * and writes the record while holding a shared semaphore. Create must run before rows are written,
 * and UpdateFields adds columns for fields that an older layout lacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.DAO;
using SelriVex.Tools;
using SelriVex.Tools.Logger;

namespace SelriVex.Storage
{
    public class Table
    {
        public string Name { get; set; }
        public EcmContext Context { get; private set; }
        public List<Field> Fields { get; set; }
        public long DefinitionId { get; set; }

        /// <summary>
        /// Leaves Name, Fields and DefinitionId unset, so the caller must fill them before any
        /// method builds SQL.
        /// </summary>
        public Table(EcmContext context)
        {
            Context = context;
        }

        /// <summary>
        /// The name gets the STORAGE_ prefix (index "orders" gives STORAGE_orders). The definition
        /// is cached, so IndexDefinition does not need to query it later.
        /// </summary>
        public Table(EcmIndexDefinition indexDefinition)
        {
            this.indexDefinition = indexDefinition ?? throw new ArgumentNullException(nameof(indexDefinition));
            Context = indexDefinition.Context;
            Name = "STORAGE_" + indexDefinition.name;
            DefinitionId = indexDefinition.Id;

            Fields = indexDefinition.Fields.Select(f => new Field(f)).ToList();
        }

        public Entry QueryById(string ElementId)
        {
            // Returns the single matching row, or null when the id has no row.
            var entries = Context.Database.GenericQuery(StorageUtils.QueryByIdSQL(this, ElementId), this);

            return entries.FirstOrDefault();
        }

        /// <summary>
        /// With groupFields, the result has one row per distinct group, so the row count is
        /// returned. Otherwise the COUNT(*) column of the first row is read. A null or empty
        /// result, or a null count, gives -1.
        /// </summary>
        public long Count(EcmClientFilterGroup filterGroup = null, List<EcmFieldDefinition> groupFields = null)
        {
            var sql = StorageUtils.CountSQL(this, filterGroup, groupFields);
            var result = Context.Database.GenericQuery(sql, null, Context);

            if (groupFields != null)
            {
                return result.Count();
            }
            else if (result == null)
                return -1;
            else if (!result.Any())
                return -1;

            return (long?)result.First()["COUNT(*)"] ?? -1;
        }

        public List<Entry> QueryAll(EcmClientFilterGroup filterGroup, List<string> columns = null, long offset = 0, int count = 0, bool grouping = false, EcmClientSort orderBy = null)
        {
            // Adds the element id to the caller's own list when not grouping, so the list passed
            // in is changed by this call.
            if (columns != null && !columns.Contains("STORAGE_ELEMENT_ID") && !grouping)
            {
                columns.Add("STORAGE_ELEMENT_ID");
            }
            return Context.Database
                .GenericQuery(StorageUtils.QueryAllSQL(this, filterGroup, columns, offset, count, grouping, orderBy), this)
                .ToList();
        }

        /// <summary>
        /// An unknown field name returns an empty list without running any query.
        /// </summary>
        public List<Entry> QueryBy(string field, object arg)
        {
            foreach (var f in Fields)
            {
                if (f.Name == field)
                {
                    return Context.Database.GenericQuery(StorageUtils.QueryBySQL(this, field, arg), this).ToList();
                }
            }
            return new List<Entry>();
        }

        public bool TableExists()
        {
            var sql = StorageUtils.TableExistsSQL(this);
            var result = Context.Database.GenericQuery(sql, null, Context);

            if (result == null)
                return false;
            else if (!result.Any())
                return false;

            // A count above zero means sqlite_master lists a table of that name.
            return ((long?) (result.First()["COUNT(*)"]) ?? 0) > 0;
        }

        /// <summary>
        /// With no old table, every field is attempted. Every exception from a column add is caught
        /// and ignored, so an existing column does not stop the loop, and the info log is written
        /// only after a successful add.
        /// </summary>
        public void UpdateFields(Table oldTable = null)
        {
            foreach (var field in Fields)
            {
                if (oldTable == null || !oldTable.ContainsField(field.Name))
                {
                    try
                    {
                        Context.Database.Execute(StorageUtils.AddColumnSQL(this, field));
                        Log.Info(LOG_CHANNEL.SYNC, $"Field \"{field.Name}\" for StorageTable [{Name}] added.");
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
        }
        public void AlterElementId(string oldElementId, string newElementId)
        {
            Context.Database.Execute(StorageUtils.AlterElementIdSQL(this, oldElementId, newElementId));
        }

        /// <summary>
        /// Repeated calls leave an existing table unchanged, so fields added later need
        /// UpdateFields.
        /// </summary>
        public void Create()
        {
            Context.Database.Execute(StorageUtils.CreateTableSQL(this));
        }

        public void Insert(Entry entry)
        {
            // Because this is insert-or-replace, inserting an existing id replaces the whole row.
            Context.Database.Execute(StorageUtils.InsertOrReplaceSQL(this, entry));
        }
        public void Delete(string elementId)
        {
            Context.Database.Execute(StorageUtils.DeleteSQL(this, elementId));
        }

        /// <summary>
        /// Cache for IndexDefinition. It is filled from the constructor or loaded by DefinitionId
        /// on first access, and it stays null, and is queried again on each access, while no
        /// definition is found.
        /// </summary>
        EcmIndexDefinition indexDefinition;
        public EcmIndexDefinition IndexDefinition => indexDefinition ?? (indexDefinition = EcmControl<EcmIndexDefinitionDao, EcmIndexDefinition>.QueryById(Context, DefinitionId));

        /// <summary>
        /// Skips the update and logs when the index definition is missing. An EcmLocalEntry is
        /// created only when none exists for the element id, so repeated updates do not duplicate
        /// it. Local entries, or a false registerLocalChange, go straight to the UPDATE.
        /// </summary>
        public void Update(Entry entry, bool registerLocalChange = true)
        {
            if (!entry.IsLocal && registerLocalChange)
            {
                if (EcmControl<EcmIndexDefinitionDao, EcmIndexDefinition>.QueryById(Context, DefinitionId) == null)
                {
                    Log.Error(LOG_CHANNEL.CORE,"Table.InsertLocal: could not insert entry into "+Name+"! EcmIndexDefinition == null (Def ID: "+DefinitionId+")");
                    return;
                }
                var les = EcmLocalEntry.QueryBy(Context, nameof(EcmLocalEntry.elementId), entry.ElementId);
                if (!les.Any())
                {
                    var le = new EcmLocalEntry(Context)
                    {
                        elementId = entry.ElementId,
                        ecmIndexDefinitionRemoteId = IndexDefinition.remoteId
                    };
                    le.Insert();
                }
            }
            Context.Database.Execute(StorageUtils.UpdateSQL(this, entry));
        }

        /// <summary>
        /// The semaphore is held for the whole sequence, so id allocation and record writes from
        /// concurrent callers do not interleave. The same local number becomes both the element id
        /// and the autoincrement field: 7 gives LOCAL_7 and 7. The element id is assigned before
        /// the definition check, so an early return still leaves the entry with a LOCAL_ id.
        /// </summary>
        public async System.Threading.Tasks.Task InsertLocalAsync(Entry entry, Entry parent = null)
        {
            await EcmLocalEntry.DependencySemaphore.WaitAsync();
            try
            {
                var localId = EcmLocalEntry.LocalAutoIncrement(Context);
                entry.ElementId = "LOCAL_" + localId;

                var iDef = EcmControl<EcmIndexDefinitionDao, EcmIndexDefinition>.QueryById(Context, DefinitionId);
                if (iDef == null)
                {
                    Log.Error(LOG_CHANNEL.CORE,
                        "Table.InsertLocal: could not insert entry into " + Name + "! EcmIndexDefinition == null (Def ID: " + DefinitionId + ")");
                    return;
                }

                var autoIncrement = iDef.FindAutoincrement();
                if (autoIncrement == null)
                {
                    Log.Error(LOG_CHANNEL.CORE, "InsertLocal: Could not find AutoIncrement of Index: " + iDef);
                    // A missing autoincrement field throws after logging. The finally block still
                    // releases the semaphore.
                    throw new StorageException("Could not find AutoIncrement for Index: " + iDef, entry);
                }
                entry[autoIncrement.name] = localId;

                entry.ApplyChanges();

                // Links to the parent through its element id and its table's index definition
                // remote id. Without a parent these are null and 0.
                var le = new EcmLocalEntry(Context)
                {
                    elementId = entry.ElementId,
                    ecmIndexDefinitionRemoteId = IndexDefinition.remoteId,
                    parentElementId = parent?.ElementId,
                    parentIndexDefinitionRemoteId = parent == null ? 0L : parent.StorageTable.IndexDefinition.remoteId
                };

                var insertSQL = StorageUtils.InsertOrReplaceSQL(this, entry);
                // The tracking record is written before the row itself.
                le.Insert();

                Context.Database.Execute(insertSQL);

                // Reads both the tracking record and the entry back. Any exception here is caught,
                // so the rows already written remain.
                try
                {
                    if (le.QueryEntry() == null)
                    {
                        Debugger.Break();
                    }

                    var pe = EcmLocalEntry.QueryByEntry(entry);

                    if (pe.QueryEntry() == null)
                    {
                        Debugger.Break();
                    }

                    pe.QueryParentEntry();
                }
                catch (Exception ex)
                {
                    Debugger.Break();
                }
            }
            finally
            {
                EcmLocalEntry.DependencySemaphore.Release();
            }
        }

        /// <summary>
        /// Matches names exactly and case-sensitively.
        /// </summary>
        public bool ContainsField(string name)
        {
            return Fields.Any(v => v.Name == name);
        }

        /// <summary>
        /// Returns null when no field matches, and also when the lookup throws.
        /// </summary>
        public Field GetField(string name)
        {
            try
            {
                return Fields.Find(v => v.Name == name);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public override string ToString()
        {
            // Reads only the cached field, so it never triggers a query. The name part is empty
            // when no definition has been loaded.
            return "St.Table index: " + indexDefinition?.name;
        }
    }
}
