/*
 * Wraps one key/value global parameter stored in a DAO and offers a static lookup that returns a
 * parameter's value by its key.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.WebService;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmGlobalParam : EcmControl<EcmGlobalParamDao, EcmGlobalParam>
    {
        public EcmGlobalParam(EcmContext context, EcmGlobalParamDao dao) : base(context, dao)
        { }

        public EcmGlobalParam(EcmContext context) : base(context, context.DaoProvider.EcmGlobalParamDaoInstance())
        { }

        public override long Id
        {
            get { return DAO.id; }
            set { DAO.id = value; }
        }

        [SOAP]
        public string key
        {
            get { return DAO.key; }
            set { DAO.key = value; }
        }

        [SOAP]
        public string value
        {
            get { return DAO.value; }
            set { DAO.value = value; }
        }

        /// <summary>
        /// Queries a single record whose key property equals searchKey, using nameof so the queried
        /// name tracks the property. If the query yields null, the ?. makes the method return null
        /// rather than dereference it.
        /// </summary>
        public static string Get(EcmContext context, string searchKey)
        {
            EcmGlobalParam egp = QuerySingleBy(context, nameof(key), searchKey);
            return egp?.value;
        }
    }
}
