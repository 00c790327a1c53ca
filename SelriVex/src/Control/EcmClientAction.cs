/*
 * Wraps a stored client action record so its fields can be read, edited and run against the
 * server. Every SOAP-marked property reads and writes straight through to the DAO handed to the
 * base class, so this object holds no copy of the data. The IEntryAction members present the same
 * data as an icon, a colour and a label. ExecuteAsync checks IsAvailable and the comment
 * requirement first, and only then obtains a valid token and sends the remote call.
 */
using System;
using System.Linq.Expressions;

using System.Threading.Tasks;

using System.Drawing;

using SelriVex.DAO;
using SelriVex.Context;
using SelriVex.WebService;
using SelriVex.Actions;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Synchronisation;

namespace SelriVex.Control
{
public class EcmClientAction : EcmControl<EcmClientActionDao, EcmClientAction>, IEntryAction
{

    #region public constructors

    /// <summary>
    /// Wraps an existing DAO, while the second constructor asks the context's DaoProvider for a
    /// fresh one.
    /// </summary>
    public EcmClientAction(EcmContext context, EcmClientActionDao dao)
    : base(context, dao)
    {
    }

    public EcmClientAction(EcmContext context)
    : base(context, context.DaoProvider.EcmClientActionDaoInstance())
    {
    }

    #endregion public constructors


    #region WebServiceRequests

    /// <summary>
    /// Each property below forwards to the matching DAO member, so setting one here changes the
    /// stored record.
    /// </summary>
    [WebServiceRequests.SOAP]
    public long remoteId
    {
        get { return DAO.remoteId; }
        set { DAO.remoteId = value; }
    }
    [WebServiceRequests.SOAP]
    public string name
    {
        get { return DAO.name; }
        set { DAO.name = value; }
    }
    [WebServiceRequests.SOAP]
    public string description
    {
        get { return DAO.description; }
        set { DAO.description = value; }
    }
    [WebServiceRequests.SOAP]
    public string icon
    {
        get { return DAO.icon; }
        set { DAO.icon = value; }
    }
    [WebServiceRequests.SOAP]
    public string iconColor
    {
        get { return DAO.iconColor; }
        set { DAO.iconColor = value; }
    }
    [WebServiceRequests.SOAP]
    public bool requiresComment
    {
        get { return DAO.requiresComment; }
        set { DAO.requiresComment = value; }
    }
    [WebServiceRequests.SOAP]
    public string type
    {
        get { return DAO.type; }
        set { DAO.type = value; }
    }
    [WebServiceRequests.SOAP]
    public string agbUrl
    {
        get { return DAO.agbUrl; }
        set { DAO.agbUrl = value; }
    }
    [WebServiceRequests.SOAP]
    public string agbHash
    {
        get { return DAO.agbHash; }
        set { DAO.agbHash = value; }
    }
    [WebServiceRequests.SOAP]
    public bool allowBatchProcess
    {
        get { return DAO.allowBatchProcess; }
        set { DAO.allowBatchProcess = value; }
    }

    #endregion WebServiceRequests

    #region IEntryAction
    string IEntryAction.Icon
    {
        get
        {
            return icon;
        }
    }
    /// <summary>
    /// Converts iconColor through ToColor and passes it the configured APPCOLOR, converted the same
    /// way, as the second argument.
    /// </summary>
    Color IEntryAction.Color
    {
        get
        {
            return iconColor.ToColor(Context.Config.APPCOLOR.ToColor());
        }
    }
    string IEntryAction.Label
    {
        get
        {
            return name;
        }
    }
    #endregion IEntryAction

    /// <summary>
    /// Order matters: the availability and comment checks run before any network work, so a
    /// rejected action never requests a token. An unavailable action returns NotAvailable rather
    /// than throwing. A missing required comment throws SyncException, and both null and
    /// whitespace-only comments count as missing. Success is returned only after TryWebService has
    /// completed the call with the remote id, element id and comment.
    /// </summary>
    public async Task<ResultState> ExecuteAsync(string ElementId, string comment = null)
    {
        if (!IsAvailable()) return ResultState.NotAvailable;
        if (requiresComment && string.IsNullOrWhiteSpace(comment)) throw new SyncException("Comment required for element action \"" + name + "\"");

        await Context.GetValidTokenAsync();
        await ErrorRecovery.TryWebService(() => WebServiceRequests.ExecuteClientAction(Context, remoteId, ElementId, comment), 3, Logger.LOG_CHANNEL.WEBSERVICE);
        return ResultState.Success;
    }

    /// <summary>
    /// Only the SETVALUE type is runnable. The value is upper-cased first, so "setvalue" or
    /// "SetValue" pass. A null type goes through the null-conditional and compares unequal, so it
    /// yields false.
    /// </summary>
    public bool IsAvailable()
    {
        if (type?.ToUpper() == TYPE_SETVALUE) return true;
        return false;
    }

    #region constants

    /// <summary>
    /// These are the upper-case type names, and IsAvailable compares the upper-cased type against
    /// TYPE_SETVALUE.
    /// </summary>
    public const string TYPE_SETVALUE = "SETVALUE";
    public const string TYPE_ADDCOMMENT = "ADDCOMMENT";
    public const string TYPE_CREATEREPORT = "CREATEREPORT";
    public const string TYPE_STOREREPORT = "STOREREPORT";
    public const string TYPE_OPENMASK = "OPENMASK";
    public const string TYPE_SETREMINDER = "SETREMINDER";
    public const string TYPE_DELEGATE = "DELEGATE";
    public const string TYPE_CREATEEXCELEXPORT = "CREATEEXCELEXPORT";
    public const string TYPE_USERSELECT = "USERSELECT";
    public const string TYPE_CLOUDCONNECTORPUSH = "CLOUDCONNECTORPUSH";
    public const string TYPE_TOGGLEVALUE = "TOGGLEVALUE";
    public const string TYPE_OPENFOREIGNMASK = "OPENFOREIGNMASK";
    public const string TYPE_RESETREMINDER = "RESETREMINDER";

    #endregion constants



    #region public enum ResultState
    public enum ResultState
    {
        NotAvailable,
        Success,
        InEditMode
    }
    #endregion public enum ResultState


} // class
} // namespace
