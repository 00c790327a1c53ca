/*
 * Wraps an embedded client mask DAO as a control object. Scalar properties pass through to the
 * DAO, and related data is loaded lazily and cached. Constraints and values are queried as
 * children of this mask's local DAO id, while the main mask is looked up by the remote id stored
 * in mainMaskId. Each related item is fetched only on first use, so later changes to the ids or to
 * stored children do not show up in an instance that has already loaded them.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;
using System.Collections.Generic;
using System.Linq;

namespace SelriVex.Control
{
    public class EcmEmbeddedClientMask : EcmControl<EcmEmbeddedClientMaskDao, EcmEmbeddedClientMask>
    {

        #region .. constructors ..

        public EcmEmbeddedClientMask(EcmContext context, EcmEmbeddedClientMaskDao dao) : base(context, dao)
        {
        }

        public EcmEmbeddedClientMask(EcmContext context) : base(context, context.DaoProvider.EcmEmbeddedClientMaskDaoInstance())
        {
        }

        #endregion

        #region .. properties ..

        /// <summary>
        /// This local id, not remoteId, is the parent key that the Constraints and Values queries
        /// use.
        /// </summary>
        public override long Id { get => DAO.id; set => DAO.id = value; }

        [SOAP] public long remoteId { get => this.DAO.remoteId; set => this.DAO.remoteId = value; }
        [SOAP] public string name { get => this.DAO.name; set => this.DAO.name = value; }
        [SOAP] public string type { get => this.DAO.type; set => this.DAO.type = value; }
        [SOAP] public long mainMaskId { get => this.DAO.mainMaskId; set => this.DAO.mainMaskId = value; }
        [SOAP] public int position { get => this.DAO.position; set => this.DAO.position = value; }
        [SOAP] public string whereClause { get => this.DAO.whereClause; set => this.DAO.whereClause = value; }
        [SOAP] public string iframeUrl { get => this.DAO.iframeUrl; set => this.DAO.iframeUrl = value; }
        [SOAP] public string iconCss { get => this.DAO.iconCss; set => this.DAO.iconCss = value; }
        [SOAP] public string iconColor { get => this.DAO.iconColor; set => this.DAO.iconColor = value; }

        /// <summary>
        /// Id of the client mask that owns this embedded mask.
        /// </summary>
        [SOAPParent] public long EcmClientMaskId { get => this.DAO.EcmClientMaskId; set => this.DAO.EcmClientMaskId = value; }

        List<EcmEmbeddedClientMaskConstraint> constraints;
        [SOAP("constraints")]
        public List<EcmEmbeddedClientMaskConstraint> Constraints
        {
            get
            {
                // The query runs once, with this mask's DAO id as the parent. ToList keeps the
                // results in memory so that later reads do not query again.
                if (constraints == null)
                    constraints = EcmControl<EcmEmbeddedClientMaskConstraintDao, EcmEmbeddedClientMaskConstraint>.QueryByParent(Context, this.DAO.id, null).ToList();
                return constraints;
            }
        }

        List<EcmEmbeddedClientMaskValue> values;
        [SOAP("values")]
        public List<EcmEmbeddedClientMaskValue> Values
        {
            get
            {
                // Values follow the same pattern as Constraints: they are queried once by this
                // mask's DAO id and then held in memory.
                if (values == null)
                    values = EcmControl<EcmEmbeddedClientMaskValueDao, EcmEmbeddedClientMaskValue>.QueryByParent(Context, this.DAO.id, null).ToList();
                return values;
            }
        }

        EcmClientMask mainMask;
        public EcmClientMask MainMask
        {
            get
            {
                // The main mask is resolved through mainMaskId as a remote id. A null result is
                // not cached, so the lookup runs again on the next read.
                if (mainMask == null)
                    mainMask = EcmControl<EcmClientMaskDao, EcmClientMask>.QueryByRemoteId(Context, mainMaskId);
                return mainMask;
            }
        }

        #endregion

        #region .. methods ..

        /// <summary>
        /// For example, remoteId 42 with name Contacts gives [42] Contacts.
        /// </summary>
        public override string ToString() => string.Format("[{0}] {1}", remoteId, name);

        #endregion
    }
}
