/*
 * Holds the per-connection state that other components read: database, DAO provider,
 * configuration, value formatter and the access token. Configuration is read through cached
 * preferences built over this context, with secure preferences passed in separately.
 * GetValidTokenAsync refreshes a missing or invalid token through WebServiceRequests, and
 * concurrent callers share one refresh task. InvalidateToken cancels that refresh and blanks the
 * token string. Subclasses supply the platform-specific members such as file handling, geocoding
 * and device identity.
 */
using SelriVex.Tools;
using SelriVex.Control;
using static SelriVex.WebService.WebServiceRequests;
using SelriVex.WebService;
using System.Collections.Generic;
using SelriVex.Localization;
using System.Threading;
using System.Threading.Tasks;
using System;
using SelriVex.Tools.Logger;
using SelriVex.Synchronisation;
using SelriVex.Util;
using SelriVex.Storage;

namespace SelriVex.Context
{
    public abstract class EcmContext
	{
        private EcmAccessToken token = null;
        /// <summary>
        /// The refresh task exists only while a refresh runs and is reset to null afterwards;
        /// InvalidateToken clears the cancel source as well.
        /// </summary>
        private CancellationTokenSource tokenCancelSource = null;
        private Task tokenRefreshTask = null;

        public abstract IFileHelper FileHelper { get; }
        public abstract IGeoCoder GeoCoder { get; }

        public abstract string RuntimePlatform { get; }
        public abstract string DeviceType { get; }
        public abstract string DeviceIdentifier { get; }
        public abstract string ContextIdentifier { get; }

        public IDatabase Database { get; set; }
        public IDaoProvider DaoProvider { get; }
        public EcmConfig Config { get; protected set; }
        public IValueFormatter ValueFormatter { get; protected set; }
        public EcmAccessToken Token
        {
            get => token;
            set { token = value; }
        }

        public static string PasswordKey(EcmConfig config)
        {
            return PasswordKey(config.URL, config.LOGIN);
        }

        public static string PasswordKey(string url, string login)
        {
            // Hashes URL plus login with the MD5 extension, so each server and login pair gets its
            // own preference key.
            return "PW:" + (url + login).MD5() + "password";
        }

        public bool TokenExists { get => Token != null; }

        public EcmContext(IDatabase database, IDaoProvider daoProvider, IPreferences securePreferences = null, IValueFormatter valueFormatter = null)
        {
            this.Database = database;
            this.DaoProvider = daoProvider;
            this.ValueFormatter = valueFormatter ?? new LocalizedFormatter();
            var preferencesImpl = new DatabasePreferencesImpl(this);
            var cachedPreferences = new CachedPreferences(preferencesImpl);
            this.Config = new EcmConfig(cachedPreferences, securePreferences);
        }

        public async Task<EcmAccessToken> GetValidTokenAsync(bool dataChanges = false)
        {
            if (!TokenExists || !Token.IsValid)
            {
                // A refresh already in flight is awaited rather than started again, so concurrent
                // callers share one request.
                if (tokenRefreshTask == null)
                {
                    tokenCancelSource = new CancellationTokenSource();
                    tokenRefreshTask = WebServiceRequests.RefreshTokenAsync(this, dataChanges, tokenCancelSource.Token);
                }
                try
                {
                    await tokenRefreshTask;
                }
                catch (Exception e)
                {
                    // Clears the task on failure, so the next call starts a fresh refresh instead
                    // of re-awaiting the faulted task.
                    tokenRefreshTask = null;
                    throw e;
                }
                tokenRefreshTask = null;
                // A refresh can complete without producing a usable token; the message then
                // reports the expiry or that no token exists.
                if (!TokenExists || !Token.IsValid)
                {
                    throw new SyncException("Could not refresh access Token! Instance:" + (TokenExists ? "ValidTo:" + Token.validTo : "NoInstance"));
                }
            }
            return Token;
        }

        /// <summary>
        /// Cancels any running refresh and waits for it, ignoring its outcome. It then blanks the
        /// token string but leaves the Token object in place.
        /// </summary>
        public async Task InvalidateToken()
        {
            if (tokenCancelSource != null)
            {
                tokenCancelSource.Cancel();
            }
            if (tokenRefreshTask != null)
            {
                try
                {
                    await tokenRefreshTask;
                }
                catch (System.Exception)
                {
                }
            }
            tokenRefreshTask = null;
            tokenCancelSource = null;
            if (Token != null)
            {
                Token.token = null;
            }
        }

        /// <summary>
        /// Returns the context of the first control that has one, skipping null controls. It throws
        /// InvalidContextException when none has a context, including for an empty list.
        /// </summary>
        public static EcmContext FindContext<C>(List<C> ecmControls) where C : IEcmControl
        {
            foreach (var entry in ecmControls)
            {
                if (entry?.Context != null)
                {
                    return entry.Context;
                }
            }
            throw new InvalidContextException();
        }

        /// <summary>
        /// Same search over a params array.
        /// </summary>
        public static EcmContext FindContext<C>(params C[] ecmControls) where C : IEcmControl
        {
            foreach (var entry in ecmControls)
            {
                if (entry?.Context != null)
                {
                    return entry.Context;
                }
            }
            throw new InvalidContextException();
        }


        /// <summary>
        /// An unknown server version counts as compatible. Otherwise the result is compatible when
        /// CompareVersion of the server version against {v1, v2, v3} is zero or more.
        /// </summary>
        public bool CheckCompatible(int v1, int v2, int v3)
        {
            if (string.IsNullOrEmpty(Config.SERVER_VERSION))
            {
                return true;
            }
            else { 
                var arv = WebServiceTools.VersionInts(Config.SERVER_VERSION);
                var compare = WebServiceTools.CompareVersion(arv, new[] { v1, v2, v3 });
                return compare >= 0;
            }
        }

        /// <summary>
        /// Gets a valid token, starts the device deletion at the web service, then deletes the
        /// local database on a worker thread. Any exception is logged, not rethrown.
        /// </summary>
        public virtual async Task DeleteAsync()
        {
            try
            {
                await GetValidTokenAsync();
                WebServiceTools.DeleteDeviceAsync(this);
                await Task.Run(() =>
                {
                    Database.DeleteDatabase();
                    return;
                });
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.WEBSERVICE, "Error while deleting device at WebService.", e);
            }
        }
    }
		
	/// <summary>
	/// The message always begins with the fixed text, followed by an optional detail in
	/// parentheses.
	/// </summary>
	public class InvalidContextException : PrinozaException
	{
		public InvalidContextException() : base("EcmContext is invalid.")
		{
		}

		public InvalidContextException(string msg) : base("EcmContext is invalid. (" + msg + ")")
		{
		}
	}
}
