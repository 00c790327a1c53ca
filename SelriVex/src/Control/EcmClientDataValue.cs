/*
 * Holds one field value of a client data element and forwards each property to its DAO. ecmFieldId
 * carries the field definition's remote id, and value carries the string built by
 * EcmClientDataElement.
 */
using System.Linq.Expressions;


using SelriVex.DAO;
using SelriVex.Context;
using SelriVex.WebService;


namespace SelriVex.Control
{
public class EcmClientDataValue : EcmControl<EcmClientDataValueDao, EcmClientDataValue>
{

    #region public constructors

    public EcmClientDataValue(EcmContext context, EcmClientDataValueDao dao)
    : base(context, dao)
    {
    }

    public EcmClientDataValue(EcmContext context)
    : base(context, context.DaoProvider.EcmClientDataValueDaoInstance())
    {
    }

    public override long Id { get { return DAO.id; } set { DAO.id = value;} }

    #endregion public constructors


    #region WebServiceRequests

    [WebServiceRequests.SOAP]
    public long ecmFieldId
    {
        get { return DAO.ecmFieldId; }
        set { DAO.ecmFieldId = value; }
    }
    [WebServiceRequests.SOAP]
    public string value
    {
        get { return DAO.value; }
        set { DAO.value = value; }
    }
    [WebServiceRequests.SOAP]
    public string displayValue
    {
        get { return DAO.displayValue; }
        set { DAO.displayValue = value; }
    }
    /// <summary>
    /// Unlike the plain SOAP fields above this one is marked SOAPParent, and
    /// EcmClientDataElement.Values loads these records by the element's id through QueryByParent.
    /// </summary>
    [WebServiceRequests.SOAPParent]
    public long EcmClientDataElementId
    {
        get { return DAO.EcmClientDataElementId; }
        set { DAO.EcmClientDataElementId = value; }
    }

    #endregion WebServiceRequests

} // class
} // namespace
