using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Synchronisation;
using SelriVex.Tools.Logger;

namespace SelriVex.WebService
{
    /// <summary>
    /// Value formatting for requests, server version comparison and the device requests that
    /// are not part of the data exchange (device deletion, push token).
    /// </summary>
    public static class WebServiceTools
    {
        private const int TIMEOUT = 300;

        private static readonly Regex DigitRun = new Regex("[0-9]+");

        /// <summary>
        /// A request value as web service text: bool as "true"/"false", DateTime as
        /// "yyyy-MM-dd'T'HH:mm:ss.fffzzz" (2020-01-02T03:04:05.000+01:00), byte[] as Base64,
        /// enums by name and numbers and everything else in the invariant culture ("1.5", never
        /// "1,5"). Null gives an empty string.
        /// </summary>
        public static string WSString(object o)
        {
            switch (o)
            {
                case null:
                    return string.Empty;
                case string s:
                    return s;
                case bool b:
                    return b ? "true" : "false";
                case DateTime d:
                    return d.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
                case DateTimeOffset d:
                    return d.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                case Enum e:
                    return e.ToString();
                default:
                    return Convert.ToString(o, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The numeric parts of a dotted version: each part is its first run of digits, 0 when
        /// it has none ("3.4.0-SNAPSHOT" gives 3,4,0; "v2.x" gives 2,0). Null or blank gives an
        /// empty array; numbers too large for int are capped at int.MaxValue.
        /// </summary>
        public static int[] VersionInts(string version)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                return new int[0];
            }
            var parts = version.Trim().Split('.');
            var result = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                var match = DigitRun.Match(parts[i]);
                if (!match.Success)
                {
                    result[i] = 0;
                }
                else if (!int.TryParse(match.Value, NumberStyles.None, CultureInfo.InvariantCulture, out result[i]))
                {
                    result[i] = int.MaxValue;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares two versions part by part, a missing part counting as 0 (so 3.4 equals
        /// 3.4.0): negative when a is older than b, 0 when equal, positive when a is newer.
        /// Null counts as an empty version.
        /// </summary>
        public static int CompareVersion(int[] a, int[] b)
        {
            a = a ?? new int[0];
            b = b ?? new int[0];
            int length = Math.Max(a.Length, b.Length);
            for (int i = 0; i < length; i++)
            {
                int x = i < a.Length ? a[i] : 0;
                int y = i < b.Length ? b[i] : 0;
                if (x != y)
                {
                    return x < y ? -1 : 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Unregisters this device at the server (op DeleteDevice with token and uuid). Meant to
        /// be started without awaiting it while the local data is deleted, so it reads the uuid
        /// before its first await and never throws: failures are logged and give false, as does a
        /// device that never got a uuid (nothing to delete). True when the server accepted it.
        /// </summary>
        public static async Task<bool> DeleteDeviceAsync(EcmContext ctx)
        {
            try
            {
                if (ctx == null)
                {
                    throw new InvalidContextException();
                }
                string uuid = ctx.Config.UUID;
                if (string.IsNullOrEmpty(uuid))
                {
                    Log.Info(LOG_CHANNEL.WEBSERVICE, "DeleteDevice skipped: the device has no uuid.");
                    return false;
                }
                var token = await ctx.GetValidTokenAsync().ConfigureAwait(false);
                var req = new EcmRequest(ctx, "DeleteDevice");
                req.AddField("token", token.token);
                req.AddField("uuid", uuid);
                var response = await req.Execute(ctx, TIMEOUT).ConfigureAwait(false);
                if (!response.successful)
                {
                    Log.Error(LOG_CHANNEL.WEBSERVICE, $"DeleteDevice failed: {response.faultcode}: {response.faultstring}");
                }
                return response.successful;
            }
            catch (Exception e)
            {
                Log.Error(LOG_CHANNEL.WEBSERVICE, "DeleteDevice failed.", e);
                return false;
            }
        }

        /// <summary>
        /// Registers the platform's push token for this device (op UpdatePushToken with token,
        /// uuid, pushToken and platform = ctx.RuntimePlatform). True when the server accepted it;
        /// a fault or error is logged and gives false, so the caller tries again next time.
        /// Cancellation and crucial sync errors (bad credentials, locked user) are rethrown.
        /// </summary>
        public static async Task<bool> UpdatePushToken(EcmContext ctx, string pushToken)
        {
            try
            {
                if (ctx == null)
                {
                    throw new InvalidContextException();
                }
                var token = await ctx.GetValidTokenAsync().ConfigureAwait(false);
                var req = new EcmRequest(ctx, "UpdatePushToken");
                req.AddField("token", token.token);
                if (!string.IsNullOrEmpty(ctx.Config.UUID))
                {
                    req.AddField("uuid", ctx.Config.UUID);
                }
                req.AddField("pushToken", pushToken);
                req.AddField("platform", ctx.RuntimePlatform);
                var response = await req.Execute(ctx, TIMEOUT).ConfigureAwait(false);
                if (!response.successful)
                {
                    if (response.exception is SyncCanceledException || response.exception is OperationCanceledException)
                    {
                        response.ThrowOnError();
                    }
                    Log.Error(LOG_CHANNEL.WEBSERVICE, $"UpdatePushToken failed: {response.faultcode}: {response.faultstring}");
                }
                return response.successful;
            }
            catch (Exception e) when (!(e is CrutialSyncException || e is OperationCanceledException))
            {
                Log.Error(LOG_CHANNEL.WEBSERVICE, "UpdatePushToken failed.", e);
                return false;
            }
        }
    }
}
