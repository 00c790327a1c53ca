using System;
using System.Threading.Tasks;
using SelriVex.Synchronisation;
using SelriVex.Tools.Logger;
using SelriVex.WebService;

namespace SelriVex.Tools
{
    /// <summary>
    /// Retries web service calls that failed for reasons a new attempt may cure (connection
    /// errors, timeouts, server faults, an expired token).
    /// </summary>
    public static class ErrorRecovery
    {
        /// <summary>
        /// Pause before the second attempt; it grows by this much with every further attempt.
        /// </summary>
        private const int RetryDelayMilliseconds = 500;

        /// <summary>
        /// Runs call up to tries times (at least once) and returns the first successful response;
        /// when every attempt fails, the last response is returned unchanged, so callers check
        /// successful or call ThrowOnError themselves.
        /// <para>
        /// Not retried: a cancelled call (SyncCanceledException / OperationCanceledException in
        /// the response) and the faults soap:BadCredentials and soap:UserTemporaryLocked (another
        /// login attempt could lock the account) - these are thrown at once through
        /// ThrowOnError. On soap:InvalidToken the context's token is invalidated (unless another
        /// call did so already), so the next attempt logs in again, and the call is retried
        /// without a pause.
        /// </para>
        /// <para>
        /// Exceptions thrown by call are retried as well and the last one is rethrown, except
        /// those no retry can cure, which are rethrown at once: cancellation, offline mode, crucial
        /// sync errors (bad credentials, locked user) and an invalid server URL.
        /// </para>
        /// Every failed attempt is logged on channel.
        /// </summary>
        public static async Task<EcmServiceResponse> TryWebService(Func<Task<EcmServiceResponse>> call, int tries = 3, LOG_CHANNEL channel = LOG_CHANNEL.WEBSERVICE)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            if (tries < 1)
            {
                tries = 1;
            }

            EcmServiceResponse response = null;
            for (int attempt = 1; attempt <= tries; attempt++)
            {
                bool last = attempt == tries;
                EcmServiceResponse current;
                try
                {
                    current = await call().ConfigureAwait(false);
                }
                catch (Exception e) when (IsRetryable(e))
                {
                    Log.Warn(channel, $"Web service call failed (attempt {attempt} of {tries}): {e.Message}", e);
                    if (last)
                    {
                        Log.Error(channel, $"Web service call failed after {tries} attempt(s).", e);
                        throw;
                    }
                    await Task.Delay(RetryDelayMilliseconds * attempt).ConfigureAwait(false);
                    continue;
                }

                if (current == null)
                {
                    // A call that returns no response at all counts as a failed attempt; when no
                    // attempt returned one, a SyncException is thrown.
                    Log.Warn(channel, $"Web service call returned no response (attempt {attempt} of {tries}).");
                    if (!last)
                    {
                        await Task.Delay(RetryDelayMilliseconds * attempt).ConfigureAwait(false);
                    }
                    continue;
                }

                response = current;
                if (response.successful)
                {
                    return response;
                }

                if (response.exception is SyncCanceledException
                    || response.exception is OperationCanceledException
                    || response.faultcode == "soap:BadCredentials"
                    || response.faultcode == "soap:UserTemporaryLocked")
                {
                    Log.Warn(channel, $"Web service call not retried: {response.faultcode}: {response.faultstring}");
                    response.ThrowOnError();
                }

                Log.Warn(channel, $"Web service call failed (attempt {attempt} of {tries}): {response.faultcode}: {response.faultstring}");
                bool invalidToken = response.faultcode == "soap:InvalidToken";
                if (invalidToken && response.Context != null && response.Context.TokenExists && response.Context.Token.IsValid)
                {
                    // Also after the last attempt, so the caller's next request logs in again. A
                    // token that is no longer valid is being refreshed by another call already;
                    // invalidating it again would cancel that login.
                    await response.Context.InvalidateToken().ConfigureAwait(false);
                }
                if (last)
                {
                    break;
                }
                if (!invalidToken)
                {
                    await Task.Delay(RetryDelayMilliseconds * attempt).ConfigureAwait(false);
                }
            }

            if (response == null)
            {
                throw new SyncException("Web service call returned no response.");
            }
            Log.Error(channel, $"Web service call failed after {tries} attempt(s): {response.faultcode}: {response.faultstring}");
            return response;
        }

        /// <summary>
        /// False for exceptions a new attempt cannot cure.
        /// </summary>
        private static bool IsRetryable(Exception e)
        {
            return !(e is OperationCanceledException
                || e is CrutialSyncException
                || e is OfflineModeException
                || e is InvalidServerException);
        }
    }
}
