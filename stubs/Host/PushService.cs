// Stand-in for the Android head's push service (the messaging service that receives the push
// token and the notifications): a plain one without a push server. The token is a setting,
// ENTERPRISE_PUSH_TOKEN; one notification can be given as ENTERPRISE_NOTIFICATION, its bundle
// written "key=value;key=value", and is delivered once the app has started.
using Elnevik.Tools;
using SelriVex.WebService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Host
{
    public static class PushService
    {
        public const string TokenVariable = "ENTERPRISE_PUSH_TOKEN";
        public const string NotificationVariable = "ENTERPRISE_NOTIFICATION";

        /// <summary>
        /// As the platform hands its token to the app before the first sync.
        /// </summary>
        public static void RegisterToken()
        {
            string token = Environment.GetEnvironmentVariable(TokenVariable);
            if (!string.IsNullOrEmpty(token))
            {
                GlobalConfig.PUSHTOKENID = token;
            }
        }

        /// <summary>
        /// Delivers the notification of the setting, if any; the task ends when the app has
        /// carried it out (a dialog it shows keeps it open).
        /// </summary>
        public static Task DeliverNotification()
        {
            string bundle = Environment.GetEnvironmentVariable(NotificationVariable);
            if (string.IsNullOrEmpty(bundle))
            {
                return Task.CompletedTask;
            }
            var data = bundle.Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .Select(pair => new KeyValuePair<string, string>(pair[0].Trim(), pair.Length > 1 ? pair[1].Trim() : ""));
            return Elnevik.App.ReceiveNotification(new WebServiceNotification(data));
        }
    }
}
