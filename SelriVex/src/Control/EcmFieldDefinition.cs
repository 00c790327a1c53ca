/*
 * Models a field definition of an index definition. Its SOAP-mapped columns live in the DAO, while
 * related objects (constraints, lookup field, owning index definition, parsed data type) are
 * fetched on first use and kept on the instance. ForeignFieldLookup builds an AND filter group
 * that matches a selection on this field, adds the mask field's constraint filters and optional
 * column equality filters, solves placeholders, then queries the owning index definition offline
 * and, when allowed, online. Results go into a static cache shared by all instances until
 * ClearCache runs. The multi-value helpers split and join on multiSeparator and pass each part
 * through ForeignFieldLookup.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using static SelriVex.WebService.WebServiceRequests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SelriVex.Rules;
using SelriVex.Tools.Exceptions;

namespace SelriVex.Control
{
    public class EcmFieldDefinition : EcmControl<EcmFieldDefinitionDao, EcmFieldDefinition>
    {

        /// <summary>
        /// Type names matched against the type column, for example DATE in ForeignFieldLookup's
        /// column filters.
        /// </summary>
        public const string STRING = "STRING";
        public const string INTEGER = "INTEGER";
        public const string DOUBLE = "DOUBLE";
        public const string CURRENCY = "CURRENCY";
        public const string DATE = "DATE";
        public const string TIME = "TIME";
        public const string DATETIME = "DATETIME";
        public const string BOOLEAN = "BOOLEAN";
        public const string TEXT = "TEXT";
        public const string FULLTEXT = "FULLTEXT";
        public const string AUTOINCREMENT = "AUTOINCREMENT";
        public const string UNKNOWN = "UNKNOWN";

        /// <summary>
        /// Constraints cache; constraintsQuerried marks that the query ran, so the list is not
        /// fetched again.
        /// </summary>
        private List<EcmFieldDefinitionConstraint> constraints = null;
        private bool constraintsQuerried = false;

        /// <summary>
        /// Parsed form of type, filled on the first DataType read and kept for the life of the
        /// object.
        /// </summary>
        private DataType? dataType = null;

        /// <summary>
        /// lookupFieldQuerried lets a null result from the lookup query count as done, so that
        /// query is not repeated.
        /// </summary>
        private EcmFieldDefinition lookupField = null;
        private bool lookupFieldQuerried = false;

        /// <summary>
        /// Owning index definition; it has no queried flag, so only a non-null result stops further
        /// queries.
        /// </summary>
        private EcmIndexDefinition indexDefinition = null;

        public EcmFieldDefinition(EcmContext context, EcmFieldDefinitionDao dao) : base(context, dao)
        {
        }

        public EcmFieldDefinition(EcmContext context) : base(context, context.DaoProvider.EcmFieldDefinitionDaoInstance())
        {
        }

        /// <summary>
        /// Local storage id, separate from remoteId, which is used when fields are resolved by
        /// remote id.
        /// </summary>
        public override long Id { get => DAO.id; set => DAO.id = value; }
        [SOAP]
        public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
        [SOAP]
        public long lookupFieldId { get => DAO.lookupFieldId; set => DAO.lookupFieldId = value; }
        [SOAP]
        public string name { get => DAO.name; set => DAO.name = value; }
        [SOAP]
        public string type { get => DAO.type; set => DAO.type = value; }
        [SOAP]
        public int length { get => DAO.length; set => DAO.length = value; }
        [SOAP]
        public int decimalPlaces { get => DAO.decimalPlaces; set => DAO.decimalPlaces = value; }
        [SOAP]
        public string currencySign { get => DAO.currencySign; set => DAO.currencySign = value; }
        [SOAP]
        public bool isSystemField { get => DAO.isSystemField; set => DAO.isSystemField = value; }
        [SOAP]
        public bool isPrimaryKey { get => DAO.isPrimaryKey; set => DAO.isPrimaryKey = value; }
        [SOAP]
        public bool isHardLinked { get => DAO.isHardLinked; set => DAO.isHardLinked = value; }
        [SOAP]
        public bool isMandatory { get => DAO.isMandatory; set => DAO.isMandatory = value; }
        [SOAP]
        public bool isUnique { get => DAO.isUnique; set => DAO.isUnique = value; }
        [SOAP]
        public bool isMulti { get => DAO.isMulti; set => DAO.isMulti = value; }
        [SOAP]
        public string multiSeparator { get => DAO.multiSeparator; set => DAO.multiSeparator = value; }
        [SOAP]
        public bool isReadonly { get => DAO.isReadonly; set => DAO.isReadonly = value; }
        [SOAP]
        public float minValue { get => DAO.minValue; set => DAO.minValue = value; }
        [SOAP]
        public float maxValue { get => DAO.maxValue; set => DAO.maxValue = value; }
        [SOAP]
        public string unit { get => DAO.unit; set => DAO.unit = value; }
        /// <summary>
        /// Id of the owning index definition, used by IndexDefinition to load it.
        /// </summary>
        [SOAPParent]
        public long EcmIndexDefinitionId { get => DAO.EcmIndexDefinitionId; set => DAO.EcmIndexDefinitionId = value; }

        [SOAP("constraints")]
        public List<EcmFieldDefinitionConstraint> Constraints
        {
            get
            {
                // Queries children by this record's local DAO.id, not remoteId; the result is
                // materialised into a List once.
                if (constraints == null && !constraintsQuerried)
                {
                    constraints = EcmFieldDefinitionConstraint.QueryByParent(Context, DAO.id, null).ToList();
                    constraintsQuerried = true;
                }
                return constraints;
            }
        }

        public string UnitSign
        {
            get
            {
                // Prefers unit; a null, empty or whitespace unit falls back to currencySign, which
                // may itself be null.
                if (!string.IsNullOrWhiteSpace(unit))
                {
                    return unit;
                }
                else
                {
                    return currencySign;
                }
            }
        }

        public override string ToString()
        {
            return $"[{remoteId}] {name} ({type})";
        }

        public DataType DataType
        {
            get
            {
                // StorageUtils.StringToDataType runs once per instance; the nullable field
                // separates 'not parsed yet' from any enum value.
                if (dataType == null)
                {
                    dataType = StorageUtils.StringToDataType(type);
                }
                return (DataType)dataType;
            }
        }

        public EcmFieldDefinition LookupField
        {
            get
            {
                // A lookupFieldId of zero or less means there is no lookup field: null is returned
                // without querying and without setting the flag.
                if (lookupField == null && !lookupFieldQuerried && lookupFieldId > 0)
                {
                    lookupField = QueryByRemoteId(Context, lookupFieldId);
                    lookupFieldQuerried = true;
                }
                return lookupField;
            }
        }

        public EcmIndexDefinition IndexDefinition
        {
            get
            {
                if (indexDefinition == null)
                {
                    try
                    {
                        indexDefinition = EcmIndexDefinition.QueryById(Context, EcmIndexDefinitionId);
                    }
                    catch (Exception e)
                    {
                        // Wraps the failure with the requested id and the field name, and keeps
                        // the original as the inner exception.
                        throw new Exception("Failed to Query DDC "+EcmIndexDefinitionId+" for field [" + name + "]", e);
                    }
                }
                return indexDefinition;
            }
        }

        public string ToInfoString()
        {
            return "Field: " + name + "; RemoteId:" + remoteId + "; type:" + type;
        }

        /// <summary>
        /// Static, so shared by every instance and context. It is keyed by this field's local Id,
        /// the solved filter text, whether the query ran online, and a flag that ForeignFieldLookup
        /// always sets to false.
        /// </summary>
        private static Dictionary<(long fieldId, string filterGroup, bool online, bool forceExactMatch), List<Entry>> cache = new Dictionary<(long fieldId, string filterGroup, bool online, bool forceExactMatch), List<Entry>>();

        /// <summary>
        /// Treats two definitions as equal when their remoteId values match; the hash is remoteId
        /// narrowed to int, so equal remoteIds always give equal hashes.
        /// </summary>
        public class EqualityComparer : IEqualityComparer<EcmFieldDefinition>
        {
            public bool Equals(EcmFieldDefinition x, EcmFieldDefinition y)
            {
                return x.remoteId == y.remoteId;
            }

            public int GetHashCode(EcmFieldDefinition obj)
            {
                return (int) obj.remoteId;
            }
        }

        /// <summary>
        /// Drops every cached lookup result, so later lookups query the index definition again.
        /// </summary>
        public static void ClearCache()
        {
            cache.Clear();
        }

        public async Task<List<Entry>> ForeignFieldLookup(EcmClientMaskField maskField, IFieldDataProvider data, IPlaceholderContext placeholderContext, string selection, bool online, bool applyOfflineFitlers, Dictionary<EcmFieldDefinition, object> columnValues = null)
        {
            // A null or empty selection returns an empty list at once, with no query and no cache
            // entry.
            if (string.IsNullOrEmpty(selection))
            {
                return new List<Entry>();
            }
            // Top-level AND: the selection must equal this field (referenced by its remoteId), and
            // the nested group built from the mask field's constraints must also hold.
            EcmClientFilterGroup filterGroup = new EcmClientFilterGroup(Context)
            {
                type = "AND",
                Filters = {
                    new EcmClientFilter(Context) {
                        fieldId = this.remoteId,
                        compareType = "EQUAL",
                        value1 = selection
                    }
                },
                Groups = { EcmClientFilterGroup.FromFieldConstraints(maskField, data, placeholderContext) }
            };

            if (columnValues != null)
            {
                foreach (var columnValue in columnValues)
                {
                    string dataStr = columnValue.Value?.ToString();
                    // A DATE column's value is cast to DateTime and written as yyyy-MM-dd, which
                    // drops any time part; the cast needs the value to really be a DateTime.
                    if (columnValue.Key.type == EcmFieldDefinition.DATE && columnValue.Value != null && !string.IsNullOrEmpty(dataStr))
                    {
                        dataStr = ((DateTime)columnValue.Value).ToString("yyyy-MM-dd");
                    }

                    filterGroup.Filters.Add(new EcmClientFilter(Context)
                    {
                        fieldId = columnValue.Key.remoteId,
                        compareType = "EQUAL",
                        value1 = dataStr.Format(Context)
                    });
                }
            }

            // The key uses the placeholder-solved filter group's string form, so two lookups hit
            // the same entry only when the filters they query print identically.
            EcmClientFilterGroup solvedGroup = placeholderContext == null ? filterGroup : PlaceholderSolver.SolveDeep(filterGroup, placeholderContext);
            // Local helper shared by the offline and online passes: it checks the cache, queries
            // the index definition with no field list and zero for both numeric arguments, then
            // stores the list.
            async Task<List<Entry>> querier(bool queryOnline)
            {
                (long, string, bool, bool) key = (Id, solvedGroup?.ToString() ?? "", queryOnline, false);
                if (cache.ContainsKey(key))
                {
                    return cache[key];
                }

                List<Entry> list = await IndexDefinition.Query(
                    solvedGroup,
                    (List<EcmFieldDefinition>)null,
                    queryOnline, 0, 0, false);

                // Adds under a lock, and only if no other lookup stored the key first; in that
                // case the earlier list stays cached, while this call still returns its own list.
                lock (cache)
                {
                    if (!cache.ContainsKey(key))
                    {
                        cache.Add(key, list);
                    }
                }
                return list;
            }

            List<Entry> result = await querier(false);

            // && binds before ||. The offline result is returned if it has entries, if the call is
            // offline and the mask field is not in hybrid mode, or if online mode is off in
            // config. Example: online=false, hybridMode=true, ONLINEMODE=true and no offline hits
            // leads to the online query.
            if (result.Any() || (!online && !maskField.hybridMode || !this.Context.Config.ONLINEMODE))
            {
                return result;
            }
            return await querier(true);
        }


        public List<string> SplitMulti(IFieldDataProvider Data)
        {
            // Reads this field's value from the provider by name; a null value becomes an empty
            // string, which splits to an empty list.
            return SplitMulti((Data[name, Entry.FieldChangedFlag.Unknown, ""] ?? "").ToString());
        }

        public List<string> SplitMulti(string fieldValue)
        {
            if (!string.IsNullOrEmpty(fieldValue))
            {
                try
                {
                    // Only the first character of multiSeparator is used; a null or empty
                    // separator throws here, which is logged and yields an empty list.
                    char splitChar = multiSeparator[0];
                    return new List<string>(fieldValue.Split(splitChar));
                }
                catch (Exception)
                {
                    Log.Error(LOG_CHANNEL.CORE, "Could not parse MultiValue for EcmField [" + remoteId + "] (" + name + ") ");
                }
            }
            return new List<string>();
        }

        public string MakeMulti(List<object> values)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach (object value in values)
                {
                    // The separator goes only between items: values 1 and "a" with separator ";"
                    // give "1;a".
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(multiSeparator);
                    }
                    stringBuilder.Append(value);
                }
                return stringBuilder.ToString();
            }
            catch (Exception)
            {
                // On failure, such as a null list, the error is logged and null is returned
                // instead of a string.
                Log.Error(LOG_CHANNEL.CORE, "Could not set MultiValue for EcmField [" + remoteId + "] (" + name + ") ");
            }
            return null;
        }

        public async Task<List<List<Entry>>> ForeignFieldMultiLookup(EcmClientMaskField clientMaskField, Entry data, IPlaceholderContext placeholderContext, List<string> value, bool onlineData, bool applyOfflineFitlers)
        {
            var lists = new List<List<Entry>>();
            // Lookups run one after another; the outer list keeps the input order, with one inner
            // list per value that is empty where nothing matched.
            foreach (string entry in value)
            {
                lists.Add(await ForeignFieldLookup(clientMaskField, data, placeholderContext, entry, onlineData, applyOfflineFitlers));
            }
            return lists;
        }

        public async Task<List<object>> SimpleForeignFieldMultiLookup(EcmClientMaskField clientMaskField, IFieldDataProvider data, IPlaceholderContext placeholderContext, List<string> value, EcmFieldDefinition lookupDef, bool onlineData, bool applyOfflineFitlers)
        {
            var list = new List<object>();
            foreach (string entry in value)
            {
                List<Entry> result = await ForeignFieldLookup(clientMaskField, data, placeholderContext, entry, onlineData, applyOfflineFitlers);
                if (result.Count > 0)
                {
                    // Takes lookupDef's value from the first matching entry only; values with no
                    // match add nothing, so the output can be shorter than the input and lose
                    // positional alignment.
                    list.Add((result[0][lookupDef.name, false, Entry.FieldChangedFlag.Unknown] ?? "").ToString());
                }
            }
            return list;
        }
    }
}
