using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelriVex.Tools.EntryBuilder
{
    /// <summary>
    /// The EntryBuilder creates a new <see cref="Entry"/> for the <see cref="QueryMask"/> that is set in the constructor.<br />
    /// This is used to set up a new <see cref="Entry"/> in the correct structure of the <see cref="Entry.IndexEntry"/>. The resulting
    /// <see cref="Entry"/> is returned by the <see cref="BuildAsync(INDEX_MODE, EcmClientFileInfo, IEnumerable{KeyValuePair{string, object}}, PinRepresentation)"/> <br />
    /// EntryBuilder instances shouldn't be reused. <br />
    /// You can optionally set up a <see cref="Parent"/> which is used to prefill field of the EntryBuilder if the names
    /// match the target <see cref="Entry"/>s <see cref="Entry.IndexEntry"/>.
    /// 
    /// <see cref="IndexMask"/> is the <see cref="QueryMask"/>s<see cref="EcmClientMask.CreateDestinationMask"/> or its<see cref="EcmClientMask.updateMask"/> depending on indexMode chosen in <see cref="BuildAsync(INDEX_MODE, EcmClientFileInfo, IEnumerable{KeyValuePair{string, object}}, PinRepresentation)"/>
    /// </summary>
    public class EntryBuilder
        {
            /// <summary>
            /// The <see cref="EcmContext"/> that is stored inside the <see cref="QueryMask"/>
            /// </summary>
            public EcmContext Context { get; }
            /// <summary>
            /// The <see cref="QueryMask"/> that is used to fill the <see cref="Entry"/> that is created by the <see cref="EntryBuilder"/>
            /// </summary>
            public EcmClientMask QueryMask { get; }
            /// <summary>
            /// the <see cref="EcmClientMask"/> that is used to created the EntryTable from to set up the Entry.
            /// </summary>
            public EcmClientMask IndexMask { get; }
            /// <summary>
            /// Determines if either <see cref="Entry.OnlineEntry"/> or <see cref="Entry.OfflineEntry"/> is used when retrieving field data.
            /// </summary>
            public bool OnlineData { get; }
            /// <summary>
            /// Defines if OfflineFilters should be applied when querying WebServices
            /// </summary>
            public bool ApplyOfflineFilters { get; set; }

            /// <summary>
            /// An optional object, whose values are attempted to be mapped onto the new entry
            /// </summary>
            public Entry Parent { get; set; }
            /// <summary>
            /// An optional EmbeddedFilterGroup which pre-fills some fields of the new entry
            /// </summary>
            public EcmClientFilterGroup EmbeddedFilterGroup { get; set; }
            /// <summary>
            /// An optional EmbeddedMask, which pre-fills some fields of the new entry
            /// </summary>
            public EcmEmbeddedClientMask ParentEmbeddedMask { get; set; }


            /// <summary>
            /// The mask's own onlineView decides whether online or offline data is filled.
            /// </summary>
            public EntryBuilder(EcmClientMask queryMask) : this(queryMask, queryMask.onlineView)
            {
            }

            /// <summary>
            /// Sets up an EntryBuilder that is ready to <see cref="BuildAsync"/> an <see cref="Entry"/>
            /// </summary>
            /// <param name="queryMask">The mask that the entryBuilder uses to retrieve the EntryTable from and to specify the behaviour of the EntryBuilder</param>
            /// <param name="onlineData">Determines if the EntryBuilder fills the OnlineEntry or OfflineEntry of the <see cref="Entry"/> that should be built</param>
            /// <exception cref="ArgumentNullException"></exception>
            /// <exception cref="InvalidContextException"></exception>
            public EntryBuilder(EcmClientMask queryMask, bool onlineData)
            {
                Context = queryMask.Context ?? throw new InvalidContextException();
                QueryMask = queryMask ?? throw new ArgumentNullException(nameof(QueryMask));
                IndexMask = QueryMask.CreateDestinationMask ?? throw new NullReferenceException("Destination Mask is null.");

                OnlineData = onlineData;
                // Offline filters are on by default only for offline data. The property can still
                // be changed before building.
                ApplyOfflineFilters = !onlineData;
            }

            /// <summary>
            /// Mask fields visited during one top-level auto-fill pass. A top-level call clears the
            /// list and nested calls share it. Because it is instance state, one builder must not
            /// run two fills at once.
            /// </summary>
            List<EcmClientMaskField> ForeignFillCycle = new List<EcmClientMaskField>();

            /// <summary>
            /// Builds a new <see cref="Entry"/>
            /// </summary>
            /// <param name="indexMode">Specifies which stopping conditions are executed</param>
            /// <param name="file">A selected file from a FileChooser (additional Task sheet ...) which is the source of the new Entry</param>
            /// <param name="preFill">Optional pre-fill values which should be written into the Entry</param>
            /// <param name="pin">Pin representation which should be written into the MarkerSource defined in the <see cref="EcmClientMaskField"/> or <see cref="EcmIndexDefinition"/> pin sources</param>
            public async Task<Entry> BuildAsync(INDEX_MODE indexMode, EcmClientFileInfo file = null /* Used for choosing additional files */, IEnumerable<KeyValuePair<string, object>> preFill = null, PinRepresentation pin = null)
            {
                // UPDATE is refused; every other mode is accepted.
                if (indexMode == INDEX_MODE.UPDATE)
                    throw new ArgumentOutOfRangeException("indexMode", "IndexMode must be one of the CREATE_* types.");

                // Data goes into OnlineEntry or OfflineEntry depending on OnlineData.
                var data = new Entry(QueryMask.IndexDefinition.ToStorageTable(), OnlineData);

                await InitValues(data, new BasePlaceholderContext(Context,file:file), preFill, pin);

                ExecuteRules(data);

                return data;
            }

            /// <summary>
            /// Fills the default values of the EcmMaskFields into an entry. Then the <see cref="Parent"/> values for the new Entry, the embedded filter values,
            /// the <see cref="EcmEmbeddedClientMask"/> values, the prefill values and the pin values are filled.
            /// </summary>
            public async Task InitValues(IFieldDataProvider data, IPlaceholderContext placeholderContext, IEnumerable<KeyValuePair<string, object>> preFill = null, PinRepresentation pin = null)
            {
                // Order matters because later steps overwrite earlier ones. Defaults come first,
                // then the parent key, filter values, parent auto-fill and given values, and pin
                // coordinates come last. So preFill beats parent values, and the pin beats
                // everything. With force off, defaults only go into empty fields.
                await FillDefaults(data, placeholderContext, false);

                if (Parent != null)
                    FillParentIndex(data);

                FillFilterValues(data);

                if (Parent != null)
                    ParentAutoFill(data);

                FillValues(data, preFill);

                FillPinValues(data, pin);
            }

            public void FillFilterValues(IFieldDataProvider data)
            {
                if (EmbeddedFilterGroup != null)
                {
                    // Only equality filters give a value to pre-fill. A null result leaves the
                    // entry unchanged.
                    var values = EmbeddedFilterGroup.GetEqualValues();

                    if (values == null)
                        return;

                    values.ForEach(v => data[v.Key] = v.Value);
                }
            }

            public void FillPinValues(IFieldDataProvider data, PinRepresentation pin = null)
            {
                if (pin == null)
                    return;

                // A marker source from the mask wins. The index definition's pin fields are used
                // only when no source is found.
                var source = IndexMask.FindMarkerSourceForEntry(data, QueryMask);

                if (source != null)
                {
                    data[source.XField.name] = pin.X;
                    data[source.YField.name] = pin.Y;
                }
                else if (IndexMask?.IndexDefinition?.IsPinSource == true)
                {
                    data[IndexMask.IndexDefinition.PinXFieldName] = pin.X;
                    data[IndexMask.IndexDefinition.PinYFieldName] = pin.Y;
                }
            }

            private void FillValues(IFieldDataProvider data, IEnumerable<KeyValuePair<string, object>> values)
            {
                // Null or empty input changes nothing. With duplicate keys, the last value wins.
                if (values != null && values.Any())
                {
                    foreach (var kvp in values)
                    {
                        (string name, object value) = kvp;
                        data[name] = value;
                    }
                }
            }

            private void ParentAutoFill(IFieldDataProvider data)
            {
                if (data == null)
                    throw new ArgumentNullException(nameof(data));

                if (Parent == null)
                    throw new ArgumentNullException(nameof(Parent));

                // Only an explicit true enables copying same-named parent fields.
                if (IndexMask.fillFieldsFromParentMask == true)
                {
                    foreach (var (name, value) in Parent)
                    {
                        var autoInc = IndexMask.IndexDefinition.FindAutoincrement();

                        if (data.FieldExists(name))
                        {
                            // The autoincrement field is never copied, so the new entry keeps its
                            // own key.
                            if (autoInc == null || name != autoInc.name)
                            {
                                // Null, empty, "0" and "0.0" parent values are not copied, so they
                                // don't overwrite defaults. "0.00" would still be copied.
                                if (value != null && !string.IsNullOrEmpty(value.ToString()) && value.ToString() != "0" && value.ToString() != "0.0")
                                    data[name] = value;
                            }
                        }
                    }
                }

                // EmbeddedMaskFilters
                if (ParentEmbeddedMask != null)
                {
                    // Placeholders in constraints and values are resolved against the parent, not
                    // the new entry.
                    var context = new BasePlaceholderContext(Parent);

                    foreach (var constraint in ParentEmbeddedMask.Constraints)
                    {
                        // Only equality constraints give a single value to pre-fill.
                        if (constraint.compareType == "EQUAL")
                        {
                            var field = IndexMask.IndexDefinition.Fields.Where(f => f.remoteId == constraint.embeddedMaskFieldId);

                            if (field != null && field.Any())
                            {
                                var fieldDef = field.First();
                                var value = constraint.compareValue;

                                // An empty compare value means the value is taken from the parent
                                // field the constraint points to. If that fails, it is logged and
                                // the field is left as it is.
                                if (string.IsNullOrEmpty(value))
                                {
                                    var parentField = EcmFieldDefinition.QueryByRemoteId(Context, constraint.parentMaskFieldId);

                                    try
                                    {
                                        value = Parent[parentField.name].Format(Context);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Warn(LOG_CHANNEL.CORE, "Could not fill Emb-Mask-Filter pre fill values for Field:" + parentField, e);
                                    }
                                }

                                if (!string.IsNullOrEmpty(value))
                                {
                                    value = PlaceholderSolver.Solve(value, fieldDef.DataType, context);

                                    data[fieldDef.name] = value;
                                }
                            }
                        }
                    }

                    // Embedded mask values are written after the constraints, so they win when
                    // both target the same field.
                    foreach (var embValue in ParentEmbeddedMask.Values)
                    {
                        var field = IndexMask.IndexDefinition.Fields.Where(f => f.remoteId == embValue.targetFieldId);

                        if (field != null && field.Any())
                        {
                            var fieldDef = field.First();

                            if (!string.IsNullOrEmpty(embValue.targetValue))
                            {
                                string val = PlaceholderSolver.Solve(embValue.targetValue, fieldDef.DataType, context);

                                // An empty result after placeholder solving leaves the field
                                // untouched.
                                if (!string.IsNullOrEmpty(val))
                                {
                                    data[fieldDef.name] = val;
                                }
                            }
                        }
                    }
                }
            }

            public void FillParentIndex(IFieldDataProvider data)
            {
                if (data == null)
                    throw new ArgumentNullException(nameof(data));

                if (Parent == null)
                    throw new ArgumentNullException(nameof(Parent));

                if (Parent.StorageTable.IndexDefinition == null)
                    throw new ArgumentNullException("Parent.StorageTable.IndexDefinition");

                List<EcmFieldDefinition> foreigns = null;
                var parentAutoInc = Parent.StorageTable.IndexDefinition.FindAutoincrement();

                if (parentAutoInc != null)
                {
                    // The parent's autoincrement id is written into every field of the new entry
                    // that refers to the parent's index definition.
                    var aid = Parent.ForceLong(parentAutoInc.name);

                    foreigns = IndexMask.IndexDefinition.FindForeignOf(Parent.StorageTable.IndexDefinition);

                    // With no referring fields, nothing is written and only a warning is logged.
                    if (foreigns == null)
                    {
                        Log.Warn(LOG_CHANNEL.CORE, "EmbMasken-Eintrag wird angelegt ohne AutoInc in ParentMask");
                        return;
                    }

                    foreach (var f in foreigns)
                    {
                        data[f.name] = aid;
                    }
                }
                else
                {
                    // A parent without an autoincrement field gives the new entry no link and logs
                    // only a warning.
                    Log.Warn(LOG_CHANNEL.CORE, "EmbMasken-Eintrag wird angelegt ohne AutoInc in ParentMask");
                }
            }

            public async Task FillDefaults(IFieldDataProvider data, IPlaceholderContext placeholderContext, bool force = false)
            {
            foreach (var field in IndexMask.MaskFields)
                {
                    try
                    {
                        // Defaults fill only empty fields unless force is set. After each default,
                        // dependent auto-fills run too.
                        if ((data[field.EcmField.name] == null || force) && !string.IsNullOrEmpty(field.defaultValue))
                        {
                            data[field.EcmField.name] = PlaceholderSolver.Solve(field.defaultValue, field.EcmField.DataType, placeholderContext);

                            // Fill Foreigns if default

                            await FillForeignFields(data, placeholderContext, field, true);
                        }
                    }
                    catch (KeyNotFoundException e)
                    {
                        // A missing field is logged, and the remaining mask fields are still
                        // processed.
                        Log.Error(LOG_CHANNEL.CORE, "Could not fill default value for EcmClientMaskFiled: " + field?.ToString() + " EcmField: " + field.EcmField + ".", e);
                    }
                }
            }

            public async Task FillForeignFields(IFieldDataProvider data, IPlaceholderContext placeholderContext, EcmClientMaskField ecmMaskField, bool recursive = false)
            {
                // Multi-value fields cannot use the similarity lookup and take a separate path.
                if (ecmMaskField.EcmField.isMulti)
                {
                    await FillForeignMulti(data, placeholderContext, ecmMaskField, recursive);
                    return;
                }

                if (ecmMaskField.EcmField.LookupField == null)
                    return;

                // A null value is looked up as an empty string.
                var val = (data[ecmMaskField.EcmField.name] ?? "").ToString();

                try
                {
                    var foreigns = await ecmMaskField.EcmField.LookupField.ForeignFieldLookup(ecmMaskField, data, placeholderContext, val, data.OnlineData, ApplyOfflineFilters);

                    // Only the first lookup result feeds the auto-fills.
                    if (foreigns == null || foreigns.Count == 0)
                        return;

                    await FillForeignFields(data, placeholderContext, ecmMaskField, foreigns[0], recursive);
                }
                catch (WebService.WebServiceException e)
                {
                    Log.Error(LOG_CHANNEL.WEBSERVICE, "FillForeignFields Error", e);
                }
            }

        /// <summary>
        /// This method executes the lookup and similarity index for the ecmMaskField, given the sourceData. This Entry might not hold the full data for the lookup, so the
        /// lookup is redone with this Entry.
        /// 
        /// lookup => similarity index ( => ... )
        /// 
        /// If there is a foreign field found to the cell (that is specified by the ecmMaskField), the similarity is queried successively and each automatically sets fields are filled.
        /// </summary>
        public async Task FillForeignFields(IFieldDataProvider data, IPlaceholderContext placeholderContext, EcmClientMaskField ecmMaskField, Entry sourceData, bool recursive = false)
            {
                // Returns before touching the cycle list, so a null field or a field without a
                // lookup doesn't count as visited.
                if (ecmMaskField == null || ecmMaskField.EcmField.LookupField == null)
                    return;

                // Only the outermost call clears the list, so nested calls see every field already
                // visited. Entries are never removed during a pass, so a field reached again by a
                // second branch is also skipped, not just a true cycle.
                if (!recursive)
                    ForeignFillCycle.Clear();

                // Abbruchbedingung bei zyklischen AutoFills
                if (ForeignFillCycle.Contains(ecmMaskField))
                {
                    Log.Warn(LOG_CHANNEL.RULE, "Cyclic AutoFill for EcmMaskField: [" + ecmMaskField.remoteId + "] " + ecmMaskField.label);
                    return;
                }

                ForeignFillCycle.Add(ecmMaskField);

                foreach (var fta in ecmMaskField.AutoFills)
                {
                    // CascadeClear ist true wenn das feld der Referenz gelöscht wird.
                    var cascadeClear = sourceData == null || sourceData[ecmMaskField.EcmField.LookupField.name, false] == null;

                    // Don't cascade clear
                    if (cascadeClear && !fta.cascadeClear)
                        continue;

                    try
                    {
                        var sourceEcmField = EcmFieldDefinition.QueryByRemoteId(fta.Context, fta.nstFieldId);
                        var targetFieldDef = EcmFieldDefinition.QueryByRemoteId(fta.Context, fta.targetFieldId);

                        if (sourceEcmField == null || targetFieldDef == null)
                        {
                            var e = "";

                            if (sourceEcmField == null)
                                e = "nstFieldId not found! ";
                            if (targetFieldDef == null)
                                e += "targetFieldId not found!";

                            Log.Warn(LOG_CHANNEL.CORE, "Couldn't execute AutoFill (ID: " + fta.Id + ") " + e);
                        }

                        if (cascadeClear)
                        {
                            data[targetFieldDef.name] = null;
                        }
                        else if (targetFieldDef.isMulti && data[targetFieldDef.name] != null && data[targetFieldDef.name].ToString().Length > 0)
                            data[targetFieldDef.name] = data[targetFieldDef.name] + targetFieldDef.multiSeparator + (sourceData[sourceEcmField.name] ?? "").ToString();
                        else
                            data[targetFieldDef.name] = (sourceData[sourceEcmField.name] ?? "").ToString();

                        if (targetFieldDef.LookupField != null)
                        {
                            var targetMaskField = FindField(fta.targetFieldId);

                            if (targetMaskField != null)
                            {
                                if (targetFieldDef.isMulti)
                                {
                                    await FillForeignMulti(data, placeholderContext, targetMaskField, true);
                                }
                                else
                                {
                                    // When the target looks up the same index definition, the
                                    // source entry already holds its data, so it is reused and no
                                    // new lookup is made. Passing null while clearing makes the
                                    // nested call clear as well.
                                    if (targetFieldDef.LookupField.IndexDefinition == ecmMaskField.EcmField.LookupField.IndexDefinition)
                                    {
                                        await FillForeignFields(data, placeholderContext, targetMaskField, cascadeClear ? null : sourceData, true);
                                    }
                                    else
                                    {
                                        // A different index definition needs a fresh lookup based
                                        // on the value just written.
                                        await FillForeignFields(data, placeholderContext, targetMaskField, true);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing auto-fill is logged, and the loop moves on to the next one.
                        Log.Error(LOG_CHANNEL.RULE, "Exception while executing AutoFill: " + e);
                    }

                }

                // Rules run once, after the whole cascade, and only at the outermost call.
                if (!recursive)
                {
                    ExecuteRules(data);
                }
            }

            private EcmClientMaskField FindField(long targetFieldId)
            {
                // Matches the mask field's ecmFieldId against the given id. Returns the first
                // match, or null if none.
                return IndexMask.MaskFields.Find(f => f.ecmFieldId == targetFieldId);
            }

            /// <summary>
            /// This method is very special, since multi-fields cannot be used to query similarity. Which is needed when the corresponding lookupfield is changed.
            /// The sourceData is accordingly not given to the method, since its data cannot be set to the target field. The data has to be set by the multi field.
            /// 
            /// How the method works:
            /// 1. GetForeign via <see cref="EcmFieldDefinition.SimpleForeignFieldMultiLookup(EcmClientMaskField, IFieldDataProvider, IPlaceholderContext, List{string}, EcmFieldDefinition, bool, bool)"/>
            ///   For every Entry returned by the QueryMask used for the lookup, the defined <see cref="EcmClientMaskFieldAutoFill"/>s are iterated and the foreignvalue is combined by the multi-separator.
            /// 2. The foreign Field that is referenced by the <see cref="EcmClientMaskField"/> is filled with the combined foreign values.
            /// 3. If the foreign field is set to the field which is filled in step 2, the method is called recursively.
            /// 
            /// If the field autofilled (value filled in step 2) is a normal field, the foreign fields are executed until the resulting foreign is not found or another multifield is closed.
            /// </summary>
            public async Task FillForeignMulti(IFieldDataProvider data, IPlaceholderContext placeholderContext, EcmClientMaskField ecmMaskField, bool recursive = false)
            {
                if (ecmMaskField.EcmField.LookupField == null)
                    return;

                if (!recursive)
                    ForeignFillCycle.Clear();

                // Abbruchbedingung bei zyklischen AutoFills
                if (ForeignFillCycle.Contains(ecmMaskField))
                {
                    Log.Warn(LOG_CHANNEL.RULE, "Cyclic AutoFill for EcmMaskField: [" + ecmMaskField.remoteId + "] " + ecmMaskField.label);
                    return;
                }

                ForeignFillCycle.Add(ecmMaskField);

                foreach (var autoFill in ecmMaskField.AutoFills)
                {
                    try
                    {
                        var sourceEcmField = EcmFieldDefinition.QueryByRemoteId(autoFill.Context, autoFill.nstFieldId);
                        var targetFieldDef = EcmFieldDefinition.QueryByRemoteId(autoFill.Context, autoFill.targetFieldId);

                        if (sourceEcmField == null || targetFieldDef == null)
                        {
                            var e = "";

                            if (sourceEcmField == null)
                                e = "nstFieldId not found! ";
                            if (targetFieldDef == null)
                                e += "targetFieldId not found!";

                            Log.Error(LOG_CHANNEL.RULE, "Couldn't execute AutoFill (ID: " + autoFill.Id + ") " + e);
                        }

                        // Several foreign values can only go into a multi field. This exception is
                        // caught below, and the next auto-fill continues.
                        if (!targetFieldDef.isMulti)
                            throw new Exception("Tried to fill multi value to single value field.");

                        // All parts of the current multi value are looked up together. Their
                        // results are combined with MakeMulti.
                        var values = ecmMaskField.EcmField.SplitMulti(data);
                        var foreigns = await ecmMaskField.EcmField.LookupField.SimpleForeignFieldMultiLookup(ecmMaskField, data, placeholderContext, values, sourceEcmField, data.OnlineData, ApplyOfflineFilters);

                        // An empty result leaves the whole method, so later auto-fills and the
                        // rule run are skipped.
                        if (foreigns == null || foreigns.Count == 0)
                            return;

                        data[targetFieldDef.name] = targetFieldDef.MakeMulti(foreigns);

                        if (targetFieldDef.LookupField != null)
                        {
                            await FillForeignMulti(data, placeholderContext, FindField(autoFill.targetFieldId), true);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(LOG_CHANNEL.RULE, "Exception while executing AutoFill: " + e);
                    }
                }

                if (!recursive)
                {
                    ExecuteRules(data);
                }
            }
            /// <summary>
            /// Runs the index mask's rules on data that no form shows (a new entry, or values the
            /// builder filled): only their effects on the values take place, since there is no mask
            /// controller. SAVE runs the save rules; LOAD and NONE run the rules of loading, in
            /// create mode for an entry without element id, else in update mode. The rules run to
            /// completion before this returns; failures are logged.
            /// </summary>
            public void ExecuteRules(IFieldDataProvider data, EcmClientMaskRule.RULE_FLAG flag = EcmClientMaskRule.RULE_FLAG.NONE)
            {
                if (data == null || IndexMask == null || IndexMask.type != EcmClientMask.TYPE_INDEX || !IndexMask.MaskRules.Any())
                    return;

                try
                {
                    var controller = new IndexMaskRuleController(IndexMask, QueryMask?.type == EcmClientMask.TYPE_QUERY ? QueryMask : null)
                    {
                        Data = data,
                        ParentData = Parent,
                        PlaceholderContext = new BasePlaceholderContext(data)
                    };

                    var mode = data is Entry entry && !string.IsNullOrEmpty(entry.ElementId) ? INDEX_MODE.UPDATE : INDEX_MODE.CREATE_WITHOUT_FILE;

                    // Run on the thread pool, so waiting here cannot block a continuation that
                    // needs the calling (UI) thread.
                    Task.Run(() => flag == EcmClientMaskRule.RULE_FLAG.SAVE ? controller.TriggerOnSave() : controller.TriggerOnLoad(mode))
                        .GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    Log.Error(LOG_CHANNEL.RULE, "EntryBuilder: could not execute rules of " + IndexMask, e);
                }
            }
        }

    /// <summary>
    /// Coordinates written into the marker source fields of a new entry.
    /// </summary>
    public class PinRepresentation
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
