using Elnevik.Tools;
using Elnevik.UI.PopupDialogs;
using SelriVex.Context;
using SelriVex.Tools.Logger;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The dialogs of the settings page, shown over a page through its PopupPresenter.
    /// </summary>
    public static class SettingsDialogs
    {
        /// <summary>
        /// Lets the user choose the camera resolution level and stores it in App.HR_RESLEVEL.
        /// With allowCancel the dialog can be left without a choice, which keeps the level.
        /// </summary>
        public static async Task DialogSettingResolution(this PopupPresenter presenter, bool allowCancel)
        {
            string level = await presenter.ShowPopupDialog(new ResolutionDialog(App.HR_RESLEVEL, allowCancel)).ConfigureAwait(true);
            if (level != null)
            {
                App.HR_RESLEVEL = level;
            }
        }

        /// <summary>
        /// Asks for a description of the bug and mails it through the device's mail app
        /// (IEmailMessage) to the account's support address, with the app and device information
        /// in the text and the app log (as HTML) and the sync log attached.
        /// </summary>
        public static async Task ShowBugReportDialog(this PopupPresenter presenter, EcmContext context)
        {
            string description = await presenter.ShowPopupDialog(new BugReportDialog()).ConfigureAwait(true);
            if (description == null) return;

            try
            {
                IEmailMessage email = DependencyService.Get<IEmailMessage>();
                if (email == null) throw new System.InvalidOperationException("No e-mail service available.");

                var files = new List<string>();
                if (Log.Current is PrinozaLog log)
                {
                    Log.Flush();
                    string logFile = Path.Combine(context.FileHelper.DocumentFilePath, "BugReportLog.html");
                    File.WriteAllText(logFile, await LogReader.ConvertToHtml(log).ConfigureAwait(true));
                    files.Add(logFile);
                }
                string syncLogFile = SyncLogPage.GetFilePath(context);
                if (File.Exists(syncLogFile)) files.Add(syncLogFile);

                // SUPPORTMAIL has no getter; the stored value is read from the account's settings.
                string supportMail = context.Config.Source["supportmail"];
                var to = new List<string>();
                if (!string.IsNullOrWhiteSpace(supportMail)) to.Add(supportMail);

                string body = description
                    + "\n\n" + AppInformation.GetHRInformation(context)
                    + "\n" + DeviceInformation.GetHRDeviceInformation()
                    + "\n\n" + GlobalConfig.GetHRInformation(context);

                email.SendEmail(Translator.Dic.ReportBug + " " + App.HR_VERSION, body, to, false, files);
            }
            catch (System.Exception e)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not send the bug report.", e);
                await presenter.ShowError(e).ConfigureAwait(true);
            }
        }
    }
}
