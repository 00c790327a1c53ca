/*
 * Wraps an EcmClientMaskActionDao so that remoteId, position, label and the parent mask id are
 * read and written straight through to the DAO, with SOAP attributes marking them for web-service
 * mapping. The vCard mapping entries of this action are loaded from the DAO id on first access and
 * then kept in memory.
 */
using SelriVex.Tools;
using SelriVex.WebService;
using SelriVex.Control;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using static SelriVex.WebService.WebServiceRequests;
using SelriVex.DAO;

namespace SelriVex {
	public partial class EcmClientMaskAction : EcmControl<EcmClientMaskActionDao, EcmClientMaskAction> {
		/// <summary>
		/// Stays null until VCardMappings is first read, then holds the list that was queried.
		/// </summary>
		private List<EcmClientMaskVCardMappingEntry> vcardMappings;

		public EcmClientMaskAction(Context.EcmContext context, EcmClientMaskActionDao dao) : base(context, dao) {
		}
		/// <summary>
		/// Takes its DAO from the context's DAO provider instead of receiving one.
		/// </summary>
		public EcmClientMaskAction(Context.EcmContext context) : base(context, context.DaoProvider.EcmClientMaskActionDaoInstance()) {
		}

		[SOAP] public long remoteId { get => DAO.remoteId; set => DAO.remoteId = value; }
		[SOAP] public int position { get => DAO.position; set => DAO.position = value; }
		[SOAP] public string label { get => DAO.label; set => DAO.label = value; }
		[SOAPParent] public long EcmClientMaskId { get => DAO.EcmClientMaskId; set => DAO.EcmClientMaskId = value; }

		[SOAP("vcardMappings")]
		public List<EcmClientMaskVCardMappingEntry> VCardMappings {
			get {
				// The query runs once per instance; later reads return the same list without
				// querying again.
				if (vcardMappings == null) {
					vcardMappings = EcmClientMaskVCardMappingEntry.QueryByParent(Context, DAO.id).ToList();
				}
				return vcardMappings;
			}
		}
	}
}
