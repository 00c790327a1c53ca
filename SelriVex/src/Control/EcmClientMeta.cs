/*
 * Wraps a name/value metadata DAO as a control object, with both SOAP properties passing straight
 * through to the DAO.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMeta : EcmControl<EcmClientMetaDao, EcmClientMeta>
    {
        #region .. constructors ..

        public EcmClientMeta(EcmContext context, EcmClientMetaDao dao) : base(context, dao)
        {
        }

        public EcmClientMeta(EcmContext context) : base(context, context.DaoProvider.EcmClientMetaDaoInstance())
        {
        }

        #endregion

        #region .. properties ..

        /// <summary>
        /// Id always reads 0 and any assignment is discarded, so these entries have no local
        /// identity.
        /// </summary>
        public override long Id { get => 0; set { } }

        [SOAP] public string name { get => DAO.name; set => DAO.name = value; }
        [SOAP] public string value { get => DAO.value; set => DAO.value = value; }

        #endregion
    }
}
