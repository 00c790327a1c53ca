/*
 * Settings screen that shows the app version, camera resolution, gallery export option and current
 * connection, and handles taps on them. Tapping the version label five times toggles debug mode.
 * Debug mode changes the label, what a reset keeps and which tools are offered. The tools command
 * opens a choice dialog whose entries each carry an Action in Tag, and the chosen one runs after
 * the dialog closes. Reset deletes each context in the list, clears credentials and switches to a
 * fresh context built from null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Tools;
using Elnevik.Context;
using Elnevik.Navigation.DebugPages;
using Elnevik.Tools;
using Elnevik.UI.PopupDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelriVex.Tools.Logger;
using Xamarin.Essentials;
using System.IO;
using Elnevik.UI;

namespace Elnevik.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : DaguContentPage
    {
        public Command ToolsCommand { get; private set; }

        /// <summary>
        /// Counts taps on the version label across the page's lifetime and is never reset, so the
        /// toggle fires on taps 5, 10, 15 and so on.
        /// </summary>
        int versionClick;
        public SettingsPage(EcmContext context) : base(context)
        {
            // The command is set before InitializeComponent, so it already exists when the XAML is
            // loaded.
            ToolsCommand = new Command(ToolsAsync, ToolbarItemCanExecute);

            InitializeComponent();

            VersionLabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () =>
                {
                    versionClick++;
                    // Only each fifth tap toggles, so a stray tap or two does nothing; the label
                    // is refreshed right after to show the new mode.
                    if(versionClick % 5 == 0)
                    {
                        await ToogleDebugModus();
                        SetDebugModeLabel();
                    }
                }, ToolbarItemCanExecute)
            });

            // Runs after InitializeComponent because the named controls it fills are only assigned
            // there.
            LoadSettings();
        }

        private void SetDebugModeLabel()
        {
            // Appends " DEBUG" only while debug mode is on: if HR_VERSION is X, the label reads "X
            // DEBUG", otherwise just "X".
            VersionLabel.Text = App.HR_VERSION +  (GlobalConfig.DEBUG ? " DEBUG" : "");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Width greater than height gives a horizontal layout: 800 by 600 is horizontal, while
            // 600 by 800 or an exact square stays vertical.
            OrientationLayout.Orientation = width > height ? StackOrientation.Horizontal : StackOrientation.Vertical;
        }

        private void OnSystemSettings(object sender, System.EventArgs e)
        {
            AppInfo.ShowSettingsUI();
        }

        private void OnReset(object s, System.EventArgs e)
        {
            ResetDevice();
        }

        private async void ResetDevice()
        {
            // Each context adds one "company - user" line, so a user with several contexts on the
            // same company shows once in the reset prompt. A context without a login (not set up
            // yet) has no user to name (USERNAME throws for it) and adds no line.
            string accounts = string.Empty;
            foreach(XamarinContext c in GlobalConfig.ContextList)
            {
                if (string.IsNullOrEmpty(c.Config.LOGIN))
                    continue;
                string account =  c.Config.COMPANY + " - " + c.Config.USERNAME;

                if (!accounts.Contains(account))
                {
                    accounts += "\n" + account;
                }
            }

            // Lists the accounts gathered above under the warning text. Any result other than
            // false returns here, leaving everything unchanged.
            if (await PopupPresenter.ShowAlertDialog(Translator.Dic.Reset, Translator.Dic.ResetAllData + "\n" + accounts, DialogButtonBar.TYPE.YES_NO, "fa-skull", null, Translator.Dic.Cancel, Translator.Dic.Reset) != false)
                return;

            // Store last settings for reload.
            GlobalConfig.LAST_URL =  Context.Config.URL;
            GlobalConfig.LAST_LOGIN = Context.Config.LOGIN;
            // The password is kept for reload only in debug mode; otherwise an empty string is
            // stored.
            GlobalConfig.LAST_PW = GlobalConfig.DEBUG ? Context.Config.PASSWORD : "";
            
            // Delete Act Log
            if(!GlobalConfig.DEBUG)
                SelriVex.Tools.Logger.Log.Clear();

            // Written after the clear, so outside debug mode this is the first entry of the
            // emptied log.
            SelriVex.Tools.Logger.Log.Info(LOG_CHANNEL.CORE, "TOTAL RESET");

            // Delete all sqlite local database. Each delete is awaited before the list is cleared
            // and a new context is created; a failing one is logged and the others go on.
            foreach (XamarinContext c in GlobalConfig.ContextList.ToList())
            {
                try
                {
                    await c.DeleteAsync().ConfigureAwait(true);
                }
                catch (System.Exception ex)
                {
                    Log.Error(LOG_CHANNEL.CORE, "Could not delete context " + c.ContextIdentifier, ex);
                }
            }
            // The list and the context cache are emptied only after all deletes have been tried,
            // whether or not they succeeded.
            GlobalConfig.ContextList.Clear();
            XamarinContext.ClearContextCache();

            // Remove all credentials.
            SecureStorage.RemoveAll();

            // The confirmation is awaited, so the user sees it before the navigation stack is
            // replaced.
            await PopupPresenter.ShowInfo(Translator.Dic.AppIsReset, Translator.Dic.Reset).ConfigureAwait(true);
            // A context built from null becomes the current account; App.UpdateContext shows its
            // root page, which for an account without a connection is the connection page. That
            // replaces the whole navigation stack, this page included.
            await App.UpdateContext(XamarinContext.CreateContext(null));
        }

        private void LoadSettings()
        {
            SetDebugModeLabel();
            SaveToLibrary.IsChecked = GlobalConfig.GALLERYEXPORT;
            CameraResolution.Text = $"{Translator.Dic.Resolution}: {App.HR_RESLEVEL}";

            LoadCurrentContextSettings();
        }

        private void LoadCurrentContextSettings()
        {
            // Builds, for a server named Main, the text "'Main' - " followed by the translated
            // word for settings, on the account's own color with white text.
            CurrentConnectionButton.Text = "'" + GlobalConfig.CurrentContext.Config.SERVERNAME + "' - " + Translator.Dic.Settings;
            CurrentConnectionButton.BackgroundColor = GlobalConfig.CurrentContext.Config.APPCOLOR.ToColor();
            CurrentConnectionButton.TextColor = Color.White;
        }

        //
        // EVENTS
        //
        public async void CurrentConnectionClicked(object sender, System.EventArgs args)
        {
            SettingsPageConnection sp = new SettingsPageConnection(GlobalConfig.CurrentContext);
            // Waits for the connection page's PageTask, then reloads the button, so a changed
            // server name or color shows on return.
            await Navigation.PushAsync(sp);
            await sp.PageTask;

            LoadCurrentContextSettings();
        }

        public async void OnCameraResolution(object sender, System.EventArgs args)
        {
            await PopupPresenter.DialogSettingResolution(true);
            // The label is rebuilt only after the resolution dialog returns, from the then current
            // HR_RESLEVEL.
            CameraResolution.Text = $"{Translator.Dic.Resolution}: {App.HR_RESLEVEL}";
        }

        public async void SaveToLibrary_Checked(object sender, CheckedChangedEventArgs e)
        {
            bool v = GlobalConfig.GALLERYEXPORT;
            // Acts only when the checkbox differs from the stored flag. Setting IsChecked to the
            // same value in LoadSettings therefore shows no popup.
            if (v != e.Value)
            {
                GlobalConfig.GALLERYEXPORT = !v;
                // The message follows the old value: true means export was just turned off and the
                // "will not save" text is shown.
                await PopupPresenter.ShowInfo(v ? Translator.Dic.PhotosWillNotSaveInGallery : Translator.Dic.PhotosWillSaveInGallery, Translator.Dic.Gallery, "fa-file-export");
            }
        }

        public async void OnSendBugReport(object sender, System.EventArgs args)
        {
            // Opens the bug report for this page's Context; the tools menu reuses this handler
            // with null arguments.
            await PopupPresenter.ShowBugReportDialog(Context);
        }

        private async void ToolsAsync()
        {
            List<ChoiceDialog.Choice> list = new List<ChoiceDialog.Choice>()
            {
                new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.Version,
                    EntryIcon = "fa-file-signature",
                    Tag = new System.Action(async () =>
                    {
                        await Navigation.PushAsync(new ChangeLogPage(Context, false, true));
                    })
                },
                new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.SynchronizationLog,
                    EntryIcon = "fa-file-alt",
                    Tag = new System.Action(async () =>
                    {
                        try
                        {
                            // Reads the whole sync log of this context before anything is pushed.
                            // Any exception in this block is swallowed, so on failure the handler
                            // just ends.
                            string logFile = await File.ReadAllTextAsync(SyncLogPage.GetFilePath(Context)).ConfigureAwait(true);
                            LogPage logPage = new LogPage(Context, logFile);
                            await Navigation.PushAsync(logPage).ConfigureAwait(true);
                            // Removing this page after the push means going back from the log
                            // skips the settings page.
                            Navigation.RemovePage(this);
                            await logPage.PageTask.ConfigureAwait(true);
                        }
                        catch(System.Exception){ }
                    })
                },
                new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.ReportBug,
                    EntryIcon = "fa-bug",
                    Tag = new System.Action( () =>
                    {
                        OnSendBugReport(null, System.EventArgs.Empty);
                    })
                },
                new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.Information,
                    EntryIcon = "fa-info-circle",
                    Tag = new System.Action(async () =>
                    {
                        // BUILD INFORMATION
                        string infostr = AppInformation.GetHRInformation(Context);
                        // The text is put together in a fixed order: app information, a newline,
                        // device information, a blank line, then the global configuration. In
                        // debug mode the index definitions follow after another blank line.
                        infostr += "\n";
                        infostr += DeviceInformation.GetHRDeviceInformation();
                        infostr += "\n\n";
                        infostr += GlobalConfig.GetHRInformation(Context);

                        if(GlobalConfig.DEBUG)
                            infostr += "\n\n" + AppInformation.GetIndexDefinitionsInformation(Context);

                        await PopupPresenter.ShowInfo(infostr);
                    })
                },
                new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.Imprint,
                    EntryIcon = "fa-info",
                    Tag = new System.Action(async () =>
                    {
                        await Browser.OpenAsync(App.URL_IMPRINT);
                    })
                },
                new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.DataProtection,
                    EntryIcon = "fa-user-secret",
                    Tag = new System.Action(async () =>
                    {
                        await Browser.OpenAsync(App.URL_DATAPROTECTION);
                    })
                }
            };

            // The debug menu (GeneralPage, LogPage) is offered only in debug mode.
            if (GlobalConfig.DEBUG)
            {
                // Added after the six fixed entries, so it sits below them in the dialog.
                list.Add(new ChoiceDialog.Choice(null)
                {
                    Entry = "Debug",
                    EntryIcon = "fa-tools",
                    Tag = new System.Action(async () =>
                    {
                        await Navigation.PushAsync(new DebugMenuPage(Context));
                    })
                });
            }

            // The terms entry is offered only when the current context has a non-empty AGB_URL,
            // and it is always last.
            if (!string.IsNullOrEmpty(this.Context.Config.AGB_URL))
            {
                list.Add(  new ChoiceDialog.Choice(null)
                {
                    Entry = Translator.Dic.TermsAndConditions,
                    EntryIcon = "fa-file-signature",
                    Tag = new System.Action(async () =>
                    {
                        await Navigation.PushAsync(new AgbPage(Context));
                    })
                });
            }
            ChoiceDialog.Choice c = await Navigation.ShowChoiceDialog(Translator.Dic.Information, list, "fa-info-circle");

            // c is null when no choice comes back, and only a Tag holding an Action is run.
            if(c != null && c.Tag != null && c.Tag is System.Action d)
            {
                try
                {
                    // The handlers are async lambdas typed as Action, so this catch only sees
                    // exceptions raised before a handler's first await.
                    d.Invoke();
                }
                catch(System.Exception e)
                {
                    Log.Error(LOG_CHANNEL.UI, "Could not invoke action.", e);
                }
            }
        }
    }
}
