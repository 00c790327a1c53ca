/*
 * Wraps a stored user claim, reading and writing each field through its DAO. It offers lookups by
 * remote id that tell group claims apart from others.
 */
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Tools;
using SelriVex.Storage;
using static SelriVex.WebService.WebServiceRequests;
using System.Linq;


namespace SelriVex.Control
{
	public class EcmUserClaim : EcmControl<EcmUserClaimDao, EcmUserClaim>
	{
		public EcmUserClaim(EcmContext context, EcmUserClaimDao dao) : base(context, dao)
		{
		}

		public EcmUserClaim(EcmContext context) : base(context, context.DaoProvider.EcmUserClaimDaoInstance())
		{
		}

		public override long Id { get => DAO.id; set => DAO.id = value; }

		public string remoteId { get => DAO.remoteId; set => DAO.remoteId = value;  }

		public bool group { get => DAO.group; set => DAO.group = value; }

		public string name { get => DAO.name; set => DAO.name = value; }

		public static string FindClaim(EcmContext context, string id, bool group)
		{
			// Takes the first claim with this remote id whose group flag matches and returns its
			// name, or null when none matches.
			return QueryBy(context, nameof(remoteId), id).FirstOrDefault(c => { return c.group == group; })?.name;
		}

		public static bool HasClaim(EcmContext context, string id, bool group)
		{
			// A claim whose name is blank counts as absent.
			return !string.IsNullOrWhiteSpace(FindClaim(context, id, group));
		}
	}
}
