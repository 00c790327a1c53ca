/*
 * Wraps a vCard mapping entry DAO as a control object whose properties pass straight through to
 * the DAO. Each entry pairs a string key with a long value and records the owning client-mask
 * action id as its SOAP parent.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    public class EcmClientMaskVCardMappingEntry : EcmControl<EcmClientMaskVCardMappingEntryDao, EcmClientMaskVCardMappingEntry>
    {

        #region .. constructors ..

        public EcmClientMaskVCardMappingEntry(EcmContext context, EcmClientMaskVCardMappingEntryDao dao) : base(context, dao)
        {
        }

        /// <summary>
        /// This constructor takes its DAO from the context's DAO provider.
        /// </summary>
        public EcmClientMaskVCardMappingEntry(EcmContext context) : base(context, context.DaoProvider.EcmClientMaskVCardMappingEntryDaoInstance())
        {
        }

        #endregion

        #region .. properties ..

        [SOAP] public string key { get => this.DAO.key; set => this.DAO.key = value; }
        [SOAP] public long value { get => this.DAO.value; set => this.DAO.value = value; }

        [SOAPParent] public long EcmClientMaskActionId { get => this.DAO.EcmClientMaskActionId; set => this.DAO.EcmClientMaskActionId = value; }

        #endregion
    }
}
