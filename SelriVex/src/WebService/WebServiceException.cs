using SelriVex.Synchronisation;
using System.Dynamic;

namespace SelriVex.WebService
{
	/// <summary>
	/// Thrown when webservice returns an error message.
	/// </summary>
	public class WebServiceException : SyncException
	{
		private EcmServiceResponse response;

		private EcmServiceResponse Response
		{
			set { response = value; }
		}

		/// <summary>
		/// Creates new webservice exception from webservice response object
		/// that contains the data of the error in xml format.
		/// </summary>
		public WebServiceException(EcmServiceResponse response)
			: base(response.faultcode + ": " + response.faultstring, response.exception)
		{
			// Message text is "faultcode: faultstring", and the response's exception is passed on
			// as the inner exception.
			Response = response;
		}
	}
}
