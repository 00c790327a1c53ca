/*
 * Builds the element payload that pairs an element id with its field values, attached files and
 * actions. Values, Files and Actions load lazily from storage by this record's id and cache the
 * list in a private field, where null means not loaded yet. The constructor that takes an
 * EcmLocalEntry fills these lists from the entry instead. It converts each field value to a
 * culture-independent string and picks up files flagged NeedsCommit, clearing that flag in storage
 * as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


using SelriVex.DAO;
using SelriVex.Context;
using SelriVex.WebService;
using SelriVex.Storage;
using SelriVex.Tools;


namespace SelriVex.Control
{
public class EcmClientDataElement : EcmControl<EcmClientDataElementDao, EcmClientDataElement>
{

    #region public constructors

    public EcmClientDataElement(EcmContext context, EcmClientDataElementDao dao)
    : base(context, dao)
    {
    }

    public EcmClientDataElement(EcmContext context)
    : base(context, context.DaoProvider.EcmClientDataElementDaoInstance())
    {
    }

    public override long Id { get { return DAO.id; } set { DAO.id = value;} }

    #endregion public constructors


    #region WebServiceRequests

    [WebServiceRequests.SOAP]
    public string elementId
    {
        get { return DAO.elementId; }
        set { DAO.elementId = value; }
    }
    [WebServiceRequests.SOAP]
    public bool deleted
    {
        get { return DAO.deleted; }
        set { DAO.deleted = value; }
    }
    [WebServiceRequests.SOAP("readonly")]
    public bool isreadonly
    {
        get { return DAO.isreadonly; }
        set { DAO.isreadonly = value; }
    }
    /// <summary>
    /// The first access queries the children by DAO.id and caches the list, and later calls return
    /// that same list even if storage has changed.
    /// </summary>
    [WebServiceRequests.SOAP("values")]
    public List<EcmClientDataValue> Values
    {
        get
        {
            if (values == null) values = EcmClientDataValue.QueryByParent(Context, DAO.id).ToList();
            return values;
        }

    }
    [WebServiceRequests.SOAP("files")]
    public List<EcmClientFileInfo> Files
    {
        get
        {
            if (files == null) files = EcmClientFileInfo.QueryByParent(Context, DAO.id).ToList();
            return files;
        }

    }

    [WebServiceRequests.SOAP("actions")]
    public List<EcmClientAction> Actions
    {
        get
        {
            if (actions == null) actions = EcmClientAction.QueryByParent(Context, DAO.id).ToList();
            return actions;
        }

    }

    #endregion WebServiceRequests


    /// <summary>
    /// Null marks a list as not loaded, and an assigned empty list, as the entry constructor sets,
    /// stops the getter from querying.
    /// </summary>
    private List<EcmClientDataValue> values = null;
    private List<EcmClientFileInfo> files = null;
    private List<EcmClientAction> actions = null;

    /// <summary>
    /// Expects non-null input, and the caller replaces null with an empty string. Doubles and
    /// floats use the invariant culture, so 2.5 becomes "2.5" and not "2,5". DateTime gets
    /// milliseconds and a zone offset such as +01:00. A bool becomes lower-case "true" or "false",
    /// where bool.ToString would give "True".
    /// </summary>
    private string ConvertToWebServiceFormat(object o)
    {
        if (o is double)
            return ((double)o).ToString(System.Globalization.CultureInfo.InvariantCulture);
        else if (o is float)
            return ((float)o).ToString(System.Globalization.CultureInfo.InvariantCulture);
        else if (o is DateTime)
            return ((DateTime)o).ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz");
        else if (o is bool)
            return (((bool)o) ? "true" : "false");
        else
            return (o.ToString());
    }

    public EcmClientDataElement(EcmContext context, EcmLocalEntry localEntry, Entry entry = null, EcmClientFileInfo tempFile = null) : this(context)
    {
        elementId = null;
        deleted = false;
        isreadonly = false;
        // values and files start empty so the lazy getters cannot replace what is built here,
        // while actions stays null and loads on demand.
        values = new List<EcmClientDataValue>();
        files = new List<EcmClientFileInfo>();
        actions = null;

        // Falls back to reading the entry through the local entry, and if that also returns null
        // the element keeps empty values and files.
        if (entry == null) entry = localEntry.QueryEntry();
        if (entry == null)
        {
            Logger.Log.Error(Logger.LOG_CHANNEL.CORE, "EcmClientDataElement: EcmLocalEntry.QueryEntry() returned null for ID ["+localEntry.Id+"]");
            return;
        }

        foreach (var pair in entry)
        {
            // The storage key is skipped. Each other field's definition is looked up by index
            // definition and field name. Fields with no definition, primary keys, and
            // AUTOINCREMENT fields holding a negative value are left out, so an autoincrement
            // value of -1 is dropped while 7 is sent.
            if (pair.Key == "STORAGE_ELEMENT_ID") continue;
            var definition = EcmFieldDefinition.QuerySingleBy(Context, new string[] { nameof(EcmFieldDefinitionDao.EcmIndexDefinitionId), nameof(EcmFieldDefinitionDao.name) },
                                                             new object[] { localEntry.IndexDefinition.Id, pair.Key });
            if (definition == null)
            {
                Logger.Log.Error(Logger.LOG_CHANNEL.CORE, "EcmClientDataElement: Could not find EcmFieldDefinition with DefinitionId=" + localEntry.IndexDefinition.Id + " and " + nameof(EcmFieldDefinitionDao.name) + "=" + pair.Key);
                continue;
            }

            if (definition.isPrimaryKey) continue;
            if (definition.type == "AUTOINCREMENT" && entry.ForceLong(pair.Key) < 0) continue;

            values.Add(new EcmClientDataValue(Context)
            {
                ecmFieldId = definition.remoteId,
                value = ConvertToWebServiceFormat(pair.Value ?? ""),
                displayValue = null
            });
        }

        if (!entry.IsLocal) elementId = entry.ElementId; // Element has an ID if it is not local

        if (tempFile == null)
        {
            // This local files shadows the field, hence this.files below. Each file still flagged
            // NeedsCommit is taken, cleared and saved at once, so building the element again will
            // not pick it up a second time.
            var files = EcmClientFileInfo.QueryBy(Context, nameof(EcmClientFileInfoDao.elementId), entry.ElementId);
            this.files = new List<EcmClientFileInfo>();
            foreach (var file in files.Where(f => f.NeedsCommit))
            {
                this.files.Add(file);
                file.NeedsCommit = false;
                file.Update();
            }
        }
        else
        {
            // Here files is the field, the empty list set above, so the element carries only the
            // given temporary file.
            files.Add(tempFile);
        }
    }

} // class
} // namespace
