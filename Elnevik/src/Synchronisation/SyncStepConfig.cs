/*
 * Runs a configuration sync step made of three nested tasks: registering a device id, loading user
 * information and loading customer settings. Each task calls a web service through
 * ErrorRecovery.TryWebService with a count of 3 on the SYNC log channel, then writes the results
 * into Context.Config or into local tables. The tasks share state only through Context and the
 * EcmSyncLog passed in. Each task adds one EcmSyncLogData entry and bumps a success, warning or
 * error counter. On failure it records an error entry and rethrows.
 */
using SelriVex.Context;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.Control;
using SelriVex.Tools.Logger;
using Elnevik.Context;
using Elnevik.Tools;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Forms;

namespace Elnevik.Synchronisation
{
    /// <summary>
    /// ProgressWeight is a fixed 0.1 for this step. How it is combined with other steps is left to
    /// the base class.
    /// </summary>
    public class SyncStepConfig : SyncStep
    {
        public SyncStepConfig(EcmContext context) : base(context)
        {
        }

        #region Properties

        public override float ProgressWeight => 0.1f;
        #endregion

        /// <summary>
        /// Requests a device id from the server and stores it as Context.Config.UUID. If not yet
        /// done, it also registers the push token.
        /// </summary>
        [SyncTaskClass(true, true, false)]
        public class SyncTaskUUID : SyncTask
        {
            #region Properties

            public override string Name => "UUID";
            public override string Description => Translator.Dic.RegisterDevice;
            public override string Icon => "fa-mobile-alt";

            #endregion

            #region Methods
            /// <summary>
            /// The method has no await, so it completes at once. It returns true only while no UUID
            /// is stored, so once a UUID has been saved the task is no longer required.
            /// </summary>
            protected override async Task<bool> CheckIsRequired()
            {
                return string.IsNullOrEmpty(Context.Config.UUID);
            }
            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                Stopwatch stopWatch = new Stopwatch();
                try
                {
                    ecmSyncLog.InvokeTaskInfoText(Description, 0);
                    stopWatch.Start();
                    Stopwatch requestTimer = new Stopwatch();
                    requestTimer.Start();
                    ecmSyncLog.requestCount++;
                    // ConfigureAwait(false) lets the rest of this method continue on any thread,
                    // so nothing below may assume the UI thread.
                    SelriVex.WebService.EcmServiceResponse response = await ErrorRecovery.TryWebService(
                            () => SelriVex.WebService.WebServiceRequests.GetNewDeviceIdAsync(Context), 3, LOG_CHANNEL.SYNC).ConfigureAwait(false);
                    requestTimer.Stop();
                    // A failed response becomes a SyncException with the text "faultcode:
                    // faultstring". The catch below logs it and rethrows it.
                    if (!response.successful) throw new SyncException(response.faultcode + ": " + response.faultstring, null);
                    string uuid = response.SelectSingle("ecmDeviceId/uuid").InnerText;
                    // An empty id is rejected before it is stored, so UUID stays empty and
                    // CheckIsRequired keeps returning true on later runs.
                    if (uuid == null || uuid.Length == 0) throw new SyncException("No valid uuid received!", null);
                    Context.Config.UUID = uuid;

                    // The push token is registered at most once per config. This happens only
                    // while PUSHTOKENINIT is false, a global token id exists and the device is
                    // connected. A false result from UpdatePushToken leaves the flag false, so a
                    // later run tries again.
                    if (!Context.Config.PUSHTOKENINIT && !string.IsNullOrEmpty(GlobalConfig.PUSHTOKENID) && Context.Config.IS_CONNECTED)
                    {
                        Context.Config.PUSHTOKENINIT = await SelriVex.WebService.WebServiceTools.UpdatePushToken(Context, GlobalConfig.PUSHTOKENID).ConfigureAwait(false);
                    }

                    stopWatch.Stop();
                    ecmSyncLog.successCount++;
                    // The success entry is recorded under the operation name "Login", while the
                    // error entry below uses Name.
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    { operationName = "Login", duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = (int)requestTimer.ElapsedMilliseconds, success = true, errorMessage = string.Empty, elementCount = 0 });
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    ecmSyncLog.errorCount++;
                    // A serviceDuration of -1 marks that no service time was recorded for this
                    // failed run.
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = ex.Message + ";", elementCount = 0 });
                    // The bare throw keeps the original stack trace for the caller.
                    throw;
                }
            }

            #endregion
        }
        [SyncTaskClass(false, true, false)]
        public class SyncTaskUserInfo : SyncTask
        {
            #region Properties

            public override string Name => Translator.Dic.UserInfo;
            public override string Description => Translator.Dic.GetUserInformations;
            public override string Icon => "fa-user";
            #endregion

            #region Methods

            /// <summary>
            /// Fetches the user profile and stores its locale, date format and name fields. It adds
            /// any new user and group claims, then replaces the global and user parameters.
            /// </summary>
            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                Stopwatch stopWatch = new Stopwatch();
                // Collects problems with single entries as ";"-terminated messages. If any exist,
                // a warning is logged instead of a success, and on failure they are placed before
                // the exception message.
                string allErrors = string.Empty;
                ecmSyncLog.InvokeTaskInfoText(Translator.Dic.GetUserInformations, 1);
                try
                {
                    stopWatch.Start();
                    Stopwatch requestTimer = new Stopwatch();
                    requestTimer.Start();
                    // The token is refreshed before the request. The returned value is not used
                    // here.
                    await Context.GetValidTokenAsync(false);
                    ecmSyncLog.requestCount++;
                    SelriVex.WebService.EcmServiceResponse response = await ErrorRecovery.TryWebService(
                            () => SelriVex.WebService.WebServiceRequests.GetUserInfo(Context), 3, LOG_CHANNEL.SYNC);
                    requestTimer.Stop();
                    response.ThrowOnError();

                    // The locale may be null if the node is absent, and is stored as is.
                    // DicHelper.Init runs after LOCALEUSER is set so that it reads the new value.
                    string locale = response.SelectSingle("ecmUserInfo/locale")?.InnerText;
                    Context.Config.LOCALEUSER = locale;
                    DicHelper.Init(Context);

                    // The date format is read only when CheckCompatible(3, 3, 8) holds. Otherwise
                    // CULTURESTRING keeps its earlier value.
                    if (Context.CheckCompatible(3, 3, 8))
                    {
                        string dateFormat = response.SelectSingle("ecmUserInfo/dateFormat")?.InnerText;
                        Context.Config.CULTURESTRING = dateFormat;
                    }
                    (Context as XamarinContext)?.UpdateFormatter();

                    string usernames = response.SelectSingleText("ecmUserInfo/usernames");
                    Context.Config.USERNAMES = usernames;
                    string usergroups = response.SelectSingleText("ecmUserInfo/usergroups");
                    Context.Config.USERGROUPS = usergroups;
                    string userid = response.SelectSingleText("ecmUserInfo/id");
                    Context.Config.USERID = userid;
                    // Users and groups go into the same claim table, told apart by the group flag.
                    // A user and a group may share a remote id, so a claim counts as stored only
                    // when both its remoteId and its group flag match.
                    foreach (XmlNode xu in response.Select("ecmUserInfo/users/entry"))
                    {
                        EcmUserClaim user = new EcmUserClaim(Context)
                        {
                            remoteId = xu.SelectSingleNode("key")?.InnerText,
                            name = xu.SelectSingleNode("value")?.InnerText,
                            group = false
                        };
                        // An entry with a blank key is logged and skipped, and the loop carries on
                        // with the next entry. For example, two bad entries out of five leave
                        // three processed entries and two messages in allErrors.
                        if (string.IsNullOrWhiteSpace(user.remoteId))
                        {
                            Log.Error(LOG_CHANNEL.SYNC, "Received user claim without remoteId.", user);
                            allErrors += $"Received user claim without remoteId. ({user.ToString()});";
                        }
                        else
                        {
                            // Claims are only ever added, never updated or removed. An existing
                            // claim keeps its stored name even if the server now sends a different
                            // one.
                            if (EcmUserClaim.QuerySingleBy(Context, new[] { "remoteId", "group" }, user.remoteId, user.group) == null) user.Insert();
                        }
                    }
                    // Same handling as the users loop, but these claims are flagged as groups.
                    foreach (XmlNode xg in response.Select("ecmUserInfo/groups/entry"))
                    {
                        EcmUserClaim user = new EcmUserClaim(Context)
                        {
                            remoteId = xg.SelectSingleNode("key")?.InnerText,
                            name = xg.SelectSingleNode("value")?.InnerText,
                            group = true
                        };
                        if (string.IsNullOrWhiteSpace(user.remoteId))
                        {
                            Log.Error(LOG_CHANNEL.SYNC, "Received group claim without remoteId.", user);
                            allErrors += $"Received group claim without remoteId. ({user.ToString()});";
                        }
                        else
                        {
                            if (EcmUserClaim.QuerySingleBy(Context, new[] { "remoteId", "group" }, user.remoteId, user.group) == null) user.Insert();
                        }
                    }
                    Context.Config.USERDISPLAYNAME = response.SelectSingleText("ecmUserInfo/displayName");
                    // The parameters are replaced as a whole: every row is deleted, then each
                    // entry in the response is inserted. A parameter missing from the response
                    // therefore disappears locally. The claims above are written outside this
                    // transaction.
                    await Context.Database.BeginTransactionAsync().ConfigureAwait(false);
                    EcmGlobalParam.DeleteAll(Context.Database);
                    EcmUserParam.DeleteAll(Context.Database);
                    foreach (XmlNode xn in response.Select("ecmUserInfo/globalParams/entry")) xn.ConvertTo<EcmGlobalParam>(Context).Insert();
                    foreach (XmlNode xn in response.Select("ecmUserInfo/userParams/entry")) xn.ConvertTo<EcmUserParam>(Context).Insert();
                    Context.Database.Commit();
                    stopWatch.Stop();
                    // Entries skipped for a missing remoteId turn an otherwise successful run into
                    // a warning.
                    if (string.IsNullOrEmpty(allErrors)) ecmSyncLog.successCount++;
                    else ecmSyncLog.warnCount++;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = (int)requestTimer.ElapsedMilliseconds, success = true, errorMessage = allErrors, elementCount = 0 });
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    ecmSyncLog.errorCount++;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = allErrors + ex.Message + ";", elementCount = 0 });
                    throw;
                }
            }

            #endregion
        }
        [SyncTaskClass(false, true, false)]
        public class SyncTaskCustomerConfig : SyncTask
        {
            #region Properties

            public override string Name => Translator.Dic.CustomerInformations;
            public override string Description => Translator.Dic.GetCustomerInformations;
            public override string Icon => "fa-building";
            #endregion

            #region Methods

            /// <summary>
            /// Fetches company settings, colours, dashboard flags and an optional logo into
            /// Context.Config. Logo problems are reported as warnings instead of failing the task.
            /// </summary>
            protected override async Task ExecuteTask(EcmSyncLog ecmSyncLog)
            {
                Stopwatch stopWatch = new Stopwatch();
                ecmSyncLog.InvokeTaskInfoText(Translator.Dic.GetCustomerInformations, 3);
                try
                {
                    stopWatch.Start();
                    // The token check comes before any request and inside the try block, so a
                    // missing token is still logged as an error entry. In that case requestCount
                    // is not incremented.
                    if (!Context.TokenExists) throw new CrutialSyncException("No Instance of EcmAccessToken exists!", null);
                    Stopwatch wsTimer = new Stopwatch();
                    wsTimer.Start();
                    ecmSyncLog.requestCount++;
                    await Context.GetValidTokenAsync(false);
                    SelriVex.WebService.EcmServiceResponse response = await ErrorRecovery.TryWebService(
                            () => SelriVex.WebService.WebServiceRequests.GetCustomerConfig(Context), 3, LOG_CHANNEL.SYNC);
                    wsTimer.Stop();
                    response.ThrowOnError();
                    Context.Config.COMPANY = response.GetField("company");
                    Context.Config.APPCOLOR = response.GetField("appColor");
                    Context.Config.CORPORATECOLOR = response.GetField("corporateColor");
                    Context.Config.SHOW_COMPANYNAME = response.GetField("showCompanyName");
                    Context.Config.SUPPORTMAIL = response.GetField("supportMail");
                    Context.Config.AGB_URL = response.GetField("agbUrl");
                    // The three flags are parsed together. If any ToBool call throws, all three
                    // fall back to the defaults: terms off, QR scanner and web link on. For
                    // example, a valid "true" for showAgbOnDashboard still ends up false when
                    // showQRScannerOnDashboard fails to parse.
                    try
                    {
                        Context.Config.SHOW_AGB_ON_DASHBOARD = response.GetField("showAgbOnDashboard").ToBool();
                        Context.Config.SHOW_QR_ON_DASHBOARD = response.GetField("showQRScannerOnDashboard").ToBool();
                        Context.Config.SHOW_WEBCLIENT_ON_DASHBOARD = response.GetField("showWebLinkOnDashboard").ToBool();
                    }
                    catch (Exception)
                    {
                        Context.Config.SHOW_AGB_ON_DASHBOARD = false;
                        Context.Config.SHOW_QR_ON_DASHBOARD = Context.Config.SHOW_WEBCLIENT_ON_DASHBOARD = true;
                    }
                    // The colours are applied on the main thread after the colour fields are set.
                    // BeginInvokeOnMainThread does not wait, so the task carries on at once.
                    Device.BeginInvokeOnMainThread(()=>App.UpdateColors(Context));
                    string logoName = response.GetField("logoName");
                    string logoData = response.GetField("logoData");
                    string warnings = string.Empty;
                    // The logo is handled only when both the name and the data are present.
                    // Otherwise LOGONAME and the file stay as they were.
                    if (logoName != null && logoData != null)
                    {
                        try
                        {
                            string filePath = System.IO.Path.Combine(Context.FileHelper.DocumentFilePath, logoName);
                            // Names that resolve outside the document folder are rejected, such as
                            // "../a.png" or a rooted path, which Path.Combine returns unchanged.
                            // The IOException lands in the catch below, so it becomes a warning.
                            if (!IsInsideFolder(Context.FileHelper.DocumentFilePath, filePath))
                                throw new System.IO.IOException("Invalid logo file name: " + logoName);
                            // LOGONAME is set before the file is written, so it changes even if
                            // the write below fails with an IOException.
                            Context.Config.LOGONAME = logoName;                            
                            using (System.IO.FileStream fs = System.IO.File.Create(filePath))
                            {
                                using (var bw = new System.IO.BinaryWriter(fs))
                                {
                                    // File.Create overwrites an existing file. Invalid base64
                                    // raises a FormatException, which the inner catch does not
                                    // handle, so it reaches the outer catch and fails the task.
                                    bw.Write(Convert.FromBase64String(logoData));
                                }
                            }
                        }
                        catch (System.IO.IOException ie)
                        {
                            // Any warning text makes the run count as a warning rather than a
                            // success.
                            warnings += "Could not update logo file: " + ie.Message;
                        }
                    }
                    stopWatch.Stop();
                    if (string.IsNullOrEmpty(warnings)) ecmSyncLog.successCount++;
                    else ecmSyncLog.warnCount++;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = (int)wsTimer.ElapsedMilliseconds, success = true, errorMessage = warnings, elementCount = 0 });
                }
                catch (Exception ex)
                {
                    stopWatch.Stop();
                    ecmSyncLog.errorCount++;
                    ecmSyncLog.requests.Add(new EcmSyncLogData(Context)
                    { operationName = Name, duration = (int)stopWatch.ElapsedMilliseconds, serviceDuration = -1, success = false, errorMessage = ex.Message + ";", elementCount = 0 });
                    throw;
                }
            }

            /// <summary>
            /// Resolves both paths to full form and checks, with a case-sensitive ordinal
            /// comparison, that the path starts with the base folder.
            /// </summary>
            private static bool IsInsideFolder(string baseFolder, string path)
            {
                // An empty or null base folder is treated as the current directory.
                string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                string fullPath = System.IO.Path.GetFullPath(path);
                string separator = System.IO.Path.DirectorySeparatorChar.ToString();
                // The trailing separator stops a sibling folder from matching. For example,
                // "/docs" becomes "/docs/", so "/docs2/x.png" does not start with it, while
                // "/docs/x.png" does.
                if (!basePath.EndsWith(separator, StringComparison.Ordinal)) basePath += separator;
                return fullPath.StartsWith(basePath, StringComparison.Ordinal);
            }

            #endregion
        }
    }
}
