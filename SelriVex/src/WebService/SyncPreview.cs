using SelriVex.Control;
using SelriVex.Context;
using SelriVex.DAO;
using SelriVex.Tools.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelriVex.WebService
{
	/// <summary>
	/// Collects local state at construction. Online state is only added once PreviewAsync has
	/// succeeded.
	/// </summary>
	public class SyncPreview
	{
		private EcmContext Context;

		/// <summary>
		/// Will be true if webservice call succeeded.
		/// </summary>
		public bool HasOnlineData { get; private set; }

		/// <summary>
		/// Will be true if there are documents to upload.
		/// </summary>
		public bool HasLocalEntries => LocalEntries.Count > 0;

		/// <summary>
		/// Wrapps the Token.maskChanges only if VALID online data exists.
		/// </summary>
		public bool HasMaskChanges => HasOnlineData && Context.Token.maskChanges;

		/// <summary>
		/// Wrapps the Token.definitionChanges only if VALID online data exists.
		/// </summary>
		public bool HasDefinitionChanges => HasOnlineData && Context.Token.definitionChanges;

		/// <summary>
		/// Returns true if data changes exist.
		/// </summary>
		public bool HasDataChanges => HasOnlineData && DataChanges.Count > 0;


		/// <summary>
		/// Returns if definitions exist that are not synchronised to the database yet.
		/// </summary>
		public bool HasUnsyncedDefinition => unsyncedDDCs != null && unsyncedDDCs.Count > 0;


		#region NeedSync

		/// <summary>
		/// Returns true if any of the checks (data,mask,def,local,unsynced definitions) did succeed.
		/// </summary>
		public bool NeedSync => HasLocalEntries || HasMaskChanges || HasDefinitionChanges || HasDataChanges || HasUnsyncedDefinition;

		#endregion

		/// <summary>
		/// List of all entries that are not uploaded yet.
		/// </summary>
		public List<EcmLocalEntry> LocalEntries { get; }

		/// <summary>
		/// Amount of local entries that have files to upload.
		/// </summary>
		public int FileUploads { get; private set; }

		/// <summary>
		/// List of all local entries with their definition.
		/// </summary>
		public Dictionary<EcmIndexDefinition, int> EntryDefinitions { get; private set; }

		/// <summary>
		/// Stays null until PreviewAsync has run, so HasUnsyncedDefinition is false until then.
		/// </summary>
		private List<EcmIndexDefinition> unsyncedDDCs;

		/// <summary>
		/// Returns all definitions that were not synchronised yet.
		/// </summary>
		public List<EcmIndexDefinition> UnsyncedDefinitions => unsyncedDDCs;

		/// <summary>
		/// Timestamp of update.
		/// </summary>
		public static DateTime? Timestamp { get; private set; }


		/// <summary>
		/// Sets all offline stuff. Except online data.
		/// </summary>
		/// <param name="context"></param>
		public SyncPreview(EcmContext context)
		{
			this.Context = context;

			HasOnlineData = false;

			// If the query fails, the failure is only logged, and LocalEntries may stay null. In
			// that case HasLocalEntries and NeedSync throw.
			try
			{
				LocalEntries = EcmLocalEntry.QueryAll(context).ToList();
				EntryDefinitions = new Dictionary<EcmIndexDefinition, int>();
				foreach (var localEntry in LocalEntries)
				{
					if (!EntryDefinitions.ContainsKey(localEntry.IndexDefinition))
					{
						EntryDefinitions.Add(localEntry.IndexDefinition, 0);
					}

					// Counts local entries for each definition. For example, three entries sharing
					// one definition give that definition a value of 3.
					EntryDefinitions[localEntry.IndexDefinition]++;

					if (localEntry.HasFiles)
						FileUploads++;
				}
			}
			catch (Exception error)
			{
				Log.Error(LOG_CHANNEL.CORE, "Sync Preview", error);
			}
		}

		/// <summary>
		/// Runs downwards checks and must be called before DataChanges.
		/// If not called DataChanges will never return a value.
		/// </summary>
		/// <returns></returns>
		public async Task<bool> PreviewAsync()
		{
			try
			{
				await Task.Run(() =>
				{
					var dataChanges = new List<EcmIndexDefinition>();

					foreach (var ddc in EcmIndexDefinition.GetAllNotInSyncOfflineDefinitions(Context))
					{
						dataChanges.Add(ddc);
					}

					unsyncedDDCs = dataChanges;
				});

				// we can skip the webservice refresh if the cached timestamp is newer 
				// then three minutes and the context indicates a valid token
				if (!Context.TokenExists || Timestamp == null || DateTime.Now.Subtract(Timestamp.Value).TotalMinutes > 3)
				{
					// try async completion and break if failed
					try
					{
						await WebServiceRequests.RefreshTokenAsync(Context);
					}
					catch (Exception e)
					{
						Log.Error(LOG_CHANNEL.CORE, "At SyncPreview.PreviewAsync()", e);
						// A failed token refresh returns false and leaves HasOnlineData false. Any
						// other failure is logged, and the method still returns true.
						return false;
					}

					// cach last update time, because we don't want frequent stupid updates.
					Timestamp = DateTime.Now;
				}

				HasOnlineData = true;
			}
			catch (Exception e)
			{
				Log.Error(LOG_CHANNEL.MISC, "Could not create sync preview.", e);
			}

			return true;
		}

		// cached value
		private List<EcmIndexDefinition> dataChanges;

		/// <summary>
		/// Backup solution to find every indux where the data changed.
		/// </summary>
		public List<EcmIndexDefinition> DataChanges
		{
			get
			{
				if (dataChanges == null && HasOnlineData)
				{
					// Queried only once, after online data exists. The result is cached for the
					// life of this instance and is not reset by Invalidate.
					dataChanges = EcmIndexDefinition.QueryBy(Context, "syncError", true).ToList();
				}

				return dataChanges;
			}
		}

		/// <summary>
		/// Makes update ready to re-evaluate if was triggered within three minutes.
		/// </summary>
		public void Invalidate()
		{
			Timestamp = null;
		}
	}
}
