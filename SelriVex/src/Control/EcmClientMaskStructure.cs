/*
 * Describes a structure view attached to a client mask, with display settings such as counts,
 * position, name, label and icon stored through pass-through properties on its DAO. Its nodes come
 * from ChildNodes, which on first read asks EcmClientMaskStructureNode.QueryByParent for the
 * records under this structure's local id and keeps the resulting List for later reads.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;
using System.Collections.Generic;
using System.Linq;

namespace SelriVex.Control
{
    public class EcmClientMaskStructure : EcmControl<EcmClientMaskStructureDao, EcmClientMaskStructure>
    {
        public EcmClientMaskStructure(EcmContext context, EcmClientMaskStructureDao dao) : base(context, dao) { }
        public EcmClientMaskStructure(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskStructureDaoInstance()) { }

        public override long Id { get { return DAO.id; } set { DAO.id = value; } }

        [SOAP]
        public long remoteId { get { return DAO.remoteId; } set { DAO.remoteId = value; } }
        /// <summary>
        /// showCounts is an int, unlike the bool showIncomplete below, and the values it may take
        /// are not constrained here.
        /// </summary>
        [SOAP]
        public int showCounts { get { return DAO.showCounts; } set { DAO.showCounts = value; } }
        [SOAP]
        public int position { get { return DAO.position; } set { DAO.position = value; } }
        [SOAP]
        public string name { get { return DAO.name; } set { DAO.name = value; } }
        [SOAP]
        public string label { get { return DAO.label; } set { DAO.label = value; } }
        [SOAP]
        public bool showIncomplete { get { return DAO.showIncomplete; } set { DAO.showIncomplete = value; } }
        [SOAP]
        public bool hideSelectedCols { get { return DAO.hideSelectedCols; } set { DAO.hideSelectedCols = value; } }
        [SOAP]
        public string icon { get { return DAO.icon; } set { DAO.icon = value; } }
        [SOAP]
        public string iconColor { get { return DAO.iconColor; } set { DAO.iconColor = value; } }


        [SOAPParent]
        public long EcmClientMaskId { get { return DAO.EcmClientMaskId; } set { DAO.EcmClientMaskId = value; } }
        /// <summary>
        /// Once filled the list is not reloaded, so nodes added through other objects after the
        /// first read do not appear; an empty result gives an empty list, not null.
        /// </summary>
        private List<EcmClientMaskStructureNode> childNodes;
        [SOAP("childNodes")]
        public List<EcmClientMaskStructureNode> ChildNodes
        {
            get
            {
                if ((childNodes == null))
                {
                    childNodes = EcmClientMaskStructureNode.QueryByParent(Context, DAO.id).ToList();
                }
                return childNodes;
            }
        }
    }
}
