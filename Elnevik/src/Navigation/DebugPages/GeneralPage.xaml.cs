/*
 * A debug settings page that lets a tester flip runtime flags and try out device features. The
 * constructor loads each switch from the static GlobalConfig flags or from the context's Config,
 * then subscribes a Toggled handler that writes the new state back. Because IsToggled is set
 * before each handler is attached, loading the stored value does not fire the handler. The button
 * handlers show location, camera and date/time pickers through PopupPresenter and the page's
 * Navigation.
 */
using Elnevik.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Elnevik.UI;
using Elnevik.UI.UIValueFields;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Elnevik.UI.PopupDialogs;
using Elnevik.UIControl.Presenters;
using System.Net.Http;

namespace Elnevik.Navigation.DebugPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GeneralPage : PrinozaContentPage
	{
		public GeneralPage(SelriVex.Context.EcmContext context) : base(context)
		{
			// Must run first, because every named switch and editor used below is created by the
			// XAML load.
			InitializeComponent();

			//CoolSwitch
			this.CoolSwitch.IsToggled = Elnevik.Tools.GlobalConfig.COOLMODE;
			// Turning the switch on asks for confirmation first, and only a Yes result enables
			// COOLMODE; a null result from the dialog counts as No through the ?? operator.
			CoolSwitch.Toggled += async (sender, args) =>
			 {
				 if (((Switch)sender).IsToggled)
				 {
					 Elnevik.Tools.GlobalConfig.COOLMODE = (await PopupPresenter.ShowAlertDialog("COOL MODE", "EXPERIMENTAL!", DialogButtonBar.TYPE.YES_NO, "fa-unicorn", null, "COOL", "STANDARD")) ?? false;
					 // Switching the control back off raises Toggled again, which takes the else
					 // branch and stores false once more.
					 if (Elnevik.Tools.GlobalConfig.COOLMODE == false)
					 {
						 ((Switch)sender).IsToggled = false;
					 }
				 }
				 else
				 {
					 Elnevik.Tools.GlobalConfig.COOLMODE = false;
				 }
			 };

			// Unlike the other switches, this one reads and writes the per-context Config object
			// rather than the static GlobalConfig.
			DisableSSLCheck.IsToggled = context.Config.DisableSSLCheck;
			DisableSSLCheck.Toggled += async (sender, args) =>
			{
				context.Config.DisableSSLCheck  = ((Switch)sender).IsToggled;
			};

			//LogSQLSwitch
			LogSQLSwitch.IsToggled = Elnevik.Tools.GlobalConfig.LOGSQL;
			LogSQLSwitch.Toggled += (sender, args) =>
			{
				Elnevik.Tools.GlobalConfig.LOGSQL = ((Switch)sender).IsToggled;
			};

			//Notification-status
			this.NotificationEditor.Text = "ID: " + Elnevik.Tools.GlobalConfig.PUSHTOKENID + ";\n" +
					"INIT: " + this.Context.Config.PUSHTOKENINIT + ";\n";

			//Debug-Console-Switch
			this.DebugConsoleSwitch.IsToggled = Elnevik.Tools.GlobalConfig.DEBUGCONSOLE;
			DebugConsoleSwitch.Toggled += async (sender, args) =>
			{
				if (((Switch)sender).IsToggled)
				{
					Elnevik.Tools.GlobalConfig.DEBUGCONSOLE = true;
				}
				else
				{
					Elnevik.Tools.GlobalConfig.DEBUGCONSOLE = false;
				}
			};

			//Enable-Fullscreen-Switch
			this.EnableFullscreenSwitch.IsToggled = Elnevik.Tools.GlobalConfig.FULLSCREEN;
			// The navigation bar switch and its label are only visible while fullscreen is on, so
			// they are hidden or shown together with this flag.
			EnableFullscreenSwitch.Toggled += async (object sender, ToggledEventArgs args) =>
			 {
				 if (((Switch)sender).IsToggled)
				 {
					 Elnevik.Tools.GlobalConfig.FULLSCREEN = true;
					 this.DisableNavigationbar.IsVisible = true;
					 this.DisableNavigationbarLabel.IsVisible = true;
				 }
				 else
				 {
					 Elnevik.Tools.GlobalConfig.FULLSCREEN = false;
					 this.DisableNavigationbar.IsVisible = false;
					 this.DisableNavigationbarLabel.IsVisible = false;
				 }
			 };

			//DisableNavigationbar
			this.DisableNavigationbar.IsToggled = Elnevik.Tools.GlobalConfig.FULLSCREEN_NAVIGATIONBAR;
			DisableNavigationbar.Toggled += async (object sender, ToggledEventArgs args) =>
			{
				if (((Switch)sender).IsToggled)
					Elnevik.Tools.GlobalConfig.FULLSCREEN_NAVIGATIONBAR = true;
				else
					Elnevik.Tools.GlobalConfig.FULLSCREEN_NAVIGATIONBAR = false;
			};
		}

		private async void GetLocation_Clicked(object sender, EventArgs e)
		{
			try
			{
				// The location lookup runs behind a wait dialog with a 10 second limit; any
				// exception from the lookup or from either dialog is shown by the catch block.
				LocationInfo info = await PopupPresenter.ShowWaitDialog(App.LocationService.GetLocationInfo(TimeSpan.FromSeconds(10)));
				await PopupPresenter.ShowAlertDialog("Location", "Lat:  " + info.Latitude + "\nLong: " + info.Longitude + "\nTimeStamp: " + info.Timestamp, DialogButtonBar.TYPE.OK, "fa-question");
			}
			catch (Exception exc)
			{
				await PopupPresenter.ShowError(exc, true);
			}
		}

		private async void OpenCamera_Clicked(object sender, EventArgs e)
		{
			IDeviceHelper deviceHelper = DependencyService.Get<IDeviceHelper>();

			// ConfigureAwait(true) keeps each continuation on the UI context, which the page push
			// and the dialog need.
			if (await deviceHelper.AuthorizeCamera().ConfigureAwait(true))
			{
				await this.Navigation.PushAsync(new CameraPage(this.Context)).ConfigureAwait(true);
			}
			else
			{
				// This branch runs when camera access is not authorized and offers to open the
				// app's settings page.
				bool? openSettings = await Navigation.ShowQuestionDialog(Translator.Dic.PermissionRequired, Translator.Dic.ChangeCameraPermission,
					false, "fa-cog", null, Translator.Dic.AppSettings, Translator.Dic.Back).ConfigureAwait(true);

				// openSettings is a bool?, so both null and false leave the settings closed.
				if (openSettings == true)
					AppInfo.ShowSettingsUI();
			}
		}

		private void OpenDateTimePicker_Clicked(object sender, EventArgs e)
		{
			this.ShowDateTimePicker(UIDateTimeMaskValueField.TYPE.DATETIME);
		}
		private void OpenDatePicker_Clicked(object sender, EventArgs e)
		{
			this.ShowDateTimePicker(UIDateTimeMaskValueField.TYPE.DATE);
		}
		private void OpenTimePicker_Clicked(object sender, EventArgs e)
		{
			this.ShowDateTimePicker(UIDateTimeMaskValueField.TYPE.TIME);
		}

		/// <summary>
		/// Shared by the three picker buttons, which differ only in the TYPE passed in, so the
		/// dialog can pick date, time or both.
		/// </summary>
		private async void ShowDateTimePicker(UIDateTimeMaskValueField.TYPE type)
		{
			DateTimeDialog dialog = new DateTimeDialog(type, 
				valueFormatter: this.Context.ValueFormatter as SelriVex.Localization.LocalizedFormatter);
			DateTime? dt = await PopupPresenter.ShowPopupDialog<DateTime?>(dialog);

			// If dt is null, the concatenation adds an empty string, so the alert shows just
			// "Date: ".
			await PopupPresenter.ShowAlertDialog("Result", "Date: " + dt, 
				DialogButtonBar.TYPE.OK, "fa-question");
		}
		private async void MenuButton_Clicked(object sender, EventArgs args)
		{
			// Each entry pairs its display text with an icon name in the same fa- form used by the
			// dialogs above.
			List<Elnevik.UI.PopupMenu.MenuEntry> entries = new List<Elnevik.UI.PopupMenu.MenuEntry>();
			entries.Add(new Elnevik.UI.PopupMenu.MenuEntry()
			{
				Text = "Option 1",
				Icon = "fa-address-card"
			});
			entries.Add(new Elnevik.UI.PopupMenu.MenuEntry()
			{
				Text = "Option 2",
				Icon = "fa-alarm-plus"
			});
			entries.Add(new Elnevik.UI.PopupMenu.MenuEntry()
			{
				Text = "Option 3 long text",
				Icon = "fa-anchor"
			});
		}
	}
}
