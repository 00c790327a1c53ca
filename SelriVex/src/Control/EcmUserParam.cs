/*
 * Wraps one stored key/value user parameter around its DAO, and every property forwards straight
 * to the DAO fields. Get is the lookup entry point: it queries by the key field and returns only
 * the value text.
 */
using SelriVex.Context;
using SelriVex.DAO;
using static SelriVex.WebService.WebServiceRequests;
using SelriVex.Tools;


namespace SelriVex.Control
{
	public class EcmUserParam : EcmControl<EcmUserParamDao, EcmUserParam>
	{
		#region Construction

		public EcmUserParam(EcmContext context, EcmUserParamDao dao) : base(context, dao)
		{
		}

		public EcmUserParam(EcmContext context) : base(context, context.DaoProvider.EcmUserParamDaoInstance())
		{
		}
		#endregion

		#region DAOProperties

		public override long Id
		{
			get { return DAO.id; }
			set { DAO.id = value; }
		}

		/// <summary>
		/// Only key and value are marked for web service exchange; Id is not.
		/// </summary>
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

		#endregion

		/// <summary>
		/// Returns null when no parameter has this key; QuerySingleBy decides what happens when
		/// several rows share the key.
		/// </summary>
		public static string Get(EcmContext context, string searchKey)
		{
			// nameof(key) passes the property name "key" as the field to match.
			var value = EcmUserParam.QuerySingleBy(context, nameof(key), searchKey);
			return value?.value;
		}
	}
}
