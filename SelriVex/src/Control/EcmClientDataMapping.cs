/*
 * Wraps a stored mapping record so that each of its four link fields, marked for the web service,
 * reads and writes straight through to the DAO, which holds all state; the constructors either
 * take an existing DAO or get a new one from the context's DAO provider.
 */
using System.Linq.Expressions;


using SelriVex.DAO;
using SelriVex.Context;
using SelriVex.WebService;


namespace SelriVex.Control
{
/// <summary>
/// Link between an element of one definition and an element of a foreign definition.
/// </summary>
public class EcmClientDataMapping : EcmControl<EcmClientDataMappingDao, EcmClientDataMapping>
{

    #region public constructors

    public EcmClientDataMapping(EcmContext context, EcmClientDataMappingDao dao)
    : base(context, dao)
    {
    }

    public EcmClientDataMapping(EcmContext context)
    : base(context, context.DaoProvider.EcmClientDataMappingDaoInstance())
    {
    }

    /// <summary>
    /// Id reads and writes the DAO's id field directly, with no copy kept here.
    /// </summary>
    public override long Id { get { return DAO.id; } set { DAO.id = value;} }

    #endregion public constructors


    #region WebServiceRequests

    /// <summary>
    /// Each side of the link is a pair: a numeric definition id with a string element id.
    /// </summary>
    [WebServiceRequests.SOAP]
    public long definitionId
    {
        get { return DAO.definitionId; }
        set { DAO.definitionId = value; }
    }
    [WebServiceRequests.SOAP]
    public string elementId
    {
        get { return DAO.elementId; }
        set { DAO.elementId = value; }
    }
    [WebServiceRequests.SOAP]
    public long foreignDefinitionId
    {
        get { return DAO.foreignDefinitionId; }
        set { DAO.foreignDefinitionId = value; }
    }
    [WebServiceRequests.SOAP]
    public string foreignElementId
    {
        get { return DAO.foreignElementId; }
        set { DAO.foreignElementId = value; }
    }

    #endregion WebServiceRequests


} // class
} // namespace
