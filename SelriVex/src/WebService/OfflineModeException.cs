using SelriVex.Synchronisation;
using System;

namespace SelriVex.WebService
{
	#region OfflineModeException

	/// <summary>
	/// Raised if user tries to invoke a webservice command during offline mode.
	/// </summary>
	[Serializable]
	public class OfflineModeException : SyncException
	{
		/// <summary>
		/// Raised before any request is sent, so it carries no response and no inner exception.
		/// </summary>
		public OfflineModeException()
			: base("Trying to invoke webservice request while offline mode is active!", null)
		{
		}
	}

	#endregion
}
