/*
 * Wraps a client mask structure node DAO as a control object. Every property reads and writes
 * straight through to the DAO, so the DAO holds all field values. The SOAP-marked properties are
 * the node's serialized fields, and the SOAPParent property holds the owning structure's id. The
 * key field definition is looked up by its remote id and kept after the first successful lookup.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskStructureNode : EcmControl<EcmClientMaskStructureNodeDao, EcmClientMaskStructureNode>
    {

        #region .. constructors ..

        public EcmClientMaskStructureNode(EcmContext context, EcmClientMaskStructureNodeDao dao) : base(context, dao) {}

        /// <summary>
        /// This constructor takes its DAO from the context's DAO provider rather than from the
        /// caller.
        /// </summary>
        public EcmClientMaskStructureNode(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskStructureNodeDaoInstance()) { }

        #endregion

        #region .. properties ..

        /// <summary>
        /// This is the local DAO id, kept separate from remoteId.
        /// </summary>
        public override long Id { get => this.DAO.id; set => this.DAO.id = value; }

        [SOAP] public long remoteId { get => this.DAO.remoteId; set => this.DAO.remoteId = value; }
        [SOAP] public long parentId { get => this.DAO.parentId; set => this.DAO.parentId = value; }
        [SOAP] public string displaySource { get => this.DAO.displaySource; set => this.DAO.displaySource = value; }
        [SOAP] public string value { get => this.DAO.value; set => this.DAO.value = value; }
        [SOAP] public long keyFieldId { get => this.DAO.keyFieldId; set => this.DAO.keyFieldId = value; }
        [SOAP] public string icon { get => this.DAO.icon; set => this.DAO.icon = value; }
        [SOAP] public string iconColor { get => this.DAO.iconColor; set => this.DAO.iconColor = value; }
        [SOAP] public int position { get => this.DAO.position; set => this.DAO.position = value; }
        [SOAP] public long sortFieldId { get => this.DAO.sortFieldId; set => this.DAO.sortFieldId = value; }
        [SOAP] public string sortDirection { get => this.DAO.sortDirection; set => this.DAO.sortDirection = value; }

        [SOAPParent] public long EcmClientMaskStructureId { get => this.DAO.EcmClientMaskStructureId; set => this.DAO.EcmClientMaskStructureId = value; }

        /// <summary>
        /// Cache for KeyField; it stays null until KeyField is first read.
        /// </summary>
        EcmFieldDefinition keyField;

        public EcmFieldDefinition KeyField
        {
            get
            {
                // The lookup uses keyFieldId as it is at that moment, so changing keyFieldId later
                // does not refresh a cached definition. A null result is not cached, so the lookup
                // runs again on the next read.
                if (keyField == null)
                    keyField = EcmControl<EcmFieldDefinitionDao, EcmFieldDefinition>.QueryByRemoteId(Context, keyFieldId);
                return keyField;
            }
        }

        #endregion
    }
}
