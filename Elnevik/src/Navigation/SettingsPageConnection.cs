using Elnevik.Tools;
using SelriVex.Context;
using SelriVex.Synchronisation;
using SelriVex.Tools.Logger;
using SelriVex.WebService;
using System;
using System.Threading.Tasks;
using TranslatorLibrary.Translator;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The connection of an account: server URL, login and password. It is the first page of a
    /// new account and is opened from the settings. Saving stores the values in the account's
    /// EcmConfig and logs in; an empty field or a failed login is shown on the page and the
    /// previous connection stays. After a successful login the page goes back to the settings, or,
    /// as the root page, shows the account's dashboard.
    /// </summary>
    public class SettingsPageConnection : DaguContentPage
    {
        private readonly Entry urlEntry;
        private readonly Entry loginEntry;
        private readonly Entry passwordEntry;
        private readonly Label messageLabel;
        private readonly Button saveButton;
        private readonly ActivityIndicator busyIndicator;

        public SettingsPageConnection(EcmContext context) : base(context)
        {
            SetDynamicResource(TitleProperty, nameof(Translator.Dic.Connection));

            // A new account offers the connection used before the last reset.
            bool setUp = App.IsSetUp(context);
            urlEntry = new Entry
            {
                Keyboard = Keyboard.Url,
                Placeholder = "https://",
                Text = setUp ? context.Config.URL : GlobalConfig.LAST_URL
            };
            loginEntry = new Entry
            {
                Keyboard = Keyboard.Plain,
                Text = setUp ? context.Config.LOGIN : GlobalConfig.LAST_LOGIN
            };
            passwordEntry = new Entry
            {
                IsPassword = true,
                Text = setUp ? context.Config.PASSWORD : GlobalConfig.LAST_PW
            };
            messageLabel = new Label
            {
                TextColor = Color.Red,
                IsVisible = false
            };
            saveButton = new Button
            {
                TextColor = Color.White,
                Margin = new Thickness(0, 20, 0, 0)
            };
            saveButton.SetDynamicResource(Button.TextProperty, nameof(Translator.Dic.Login));
            saveButton.SetDynamicResource(BackgroundColorProperty, "BrandColor");
            saveButton.Clicked += SaveButton_Clicked;
            busyIndicator = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false
            };
            busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "BrandColor");

            PageContent = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 60),
                    Children =
                    {
                        Caption(nameof(Translator.Dic.WebServiceUrl)),
                        urlEntry,
                        Caption(nameof(Translator.Dic.Username)),
                        loginEntry,
                        Caption(nameof(Translator.Dic.Password)),
                        passwordEntry,
                        messageLabel,
                        saveButton,
                        busyIndicator
                    }
                }
            };
        }

        private static Label Caption(string textResource)
        {
            var label = new Label { FontAttributes = FontAttributes.Bold, Margin = new Thickness(0, 10, 0, 0) };
            label.SetDynamicResource(Label.TextProperty, textResource);
            return label;
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await SaveAsync();
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not leave the connection page.", ex);
                ShowMessage(ex.HRMessage(GlobalConfig.DEBUG));
            }
        }

        /// <summary>
        /// Checks the fields, logs in with them and, on success, leaves the page. Returns whether
        /// the login succeeded.
        /// </summary>
        private async Task<bool> SaveAsync()
        {
            string url = urlEntry.Text?.Trim();
            string login = loginEntry.Text?.Trim();
            string password = passwordEntry.Text;

            string problem = string.IsNullOrEmpty(url) ? Translator.Dic.URLIsEmpty
                : string.IsNullOrEmpty(login) ? Translator.Dic.UsernameIsEmpty
                : string.IsNullOrEmpty(password) ? Translator.Dic.PasswordIsEmpty
                : null;
            ShowMessage(problem);
            if (problem != null)
            {
                return false;
            }

            SetBusy(true);
            bool loggedIn;
            try
            {
                loggedIn = await LoginAsync(url, login, password);
            }
            finally
            {
                SetBusy(false);
            }
            if (!loggedIn)
            {
                return false;
            }

            if (Navigation.NavigationStack.Count > 1 && Navigation.NavigationStack[0] != this)
            {
                await Navigation.PopAsync();
            }
            else
            {
                // first page of the account: the dashboard replaces it
                await App.UpdateContext(Context);
            }
            return true;
        }

        /// <summary>
        /// Stores the connection in the account's config and logs in. A new server or login also
        /// drops the tenant and the device registration of the old one. If the login fails, the
        /// previous values are put back, the reason is shown and false is returned.
        /// </summary>
        private async Task<bool> LoginAsync(string url, string login, string password)
        {
            EcmConfig config = Context.Config;
            string oldUrl = config.URL;
            string oldLogin = config.LOGIN;
            string oldPassword = config.PASSWORD;
            long oldTenant = config.TENANT;
            string oldTenantRefId = config.TENANTREFID;
            string oldUuid = config.UUID;
            bool otherAccount = oldUrl != url || oldLogin != login;

            // The next GetValidTokenAsync must log in with the new values.
            await Context.InvalidateToken();
            Context.Token = null;

            config.URL = url;
            config.LOGIN = login;
            if (otherAccount)
            {
                config.TENANT = -1;
                config.TENANTREFID = string.Empty;
                config.UUID = string.Empty;
            }
            config.PASSWORD = password;

            try
            {
                await Context.GetValidTokenAsync();
                config.IS_CONNECTED = true;
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(LOG_CHANNEL.WEBSERVICE, "Login of '" + login + "' at " + url + " failed.", e);
                Context.Token = null;
                config.URL = oldUrl;
                config.LOGIN = oldLogin;
                if (otherAccount)
                {
                    config.TENANT = oldTenant;
                    config.TENANTREFID = oldTenantRefId;
                    config.UUID = oldUuid;
                }
                if (!string.IsNullOrEmpty(oldUrl) && !string.IsNullOrEmpty(oldLogin) && oldPassword != null)
                {
                    config.PASSWORD = oldPassword;
                }
                ShowMessage(LoginProblem(e));
                return false;
            }
        }

        /// <summary>
        /// A request that did not reach the server carries the network error as its inner
        /// exception; outside debug mode that is told in plain words instead of the error's text.
        /// A locked user is told the server's reason.
        /// </summary>
        private static string LoginProblem(Exception e)
        {
            if (e is UserTemporaryLockedException)
            {
                return e.HRMessage(GlobalConfig.DEBUG) + "\n" + e.Message;
            }
            if (e is WebServiceException && e.InnerException != null && !GlobalConfig.DEBUG)
            {
                return Translator.Dic.CouldNotConnectToTheServer + "\n" + Translator.Dic.CheckServerUrl;
            }
            return e.HRMessage(GlobalConfig.DEBUG);
        }

        private void ShowMessage(string text)
        {
            messageLabel.Text = text;
            messageLabel.IsVisible = !string.IsNullOrEmpty(text);
        }

        private void SetBusy(bool busy)
        {
            busyIndicator.IsRunning = busyIndicator.IsVisible = busy;
            saveButton.IsEnabled = urlEntry.IsEnabled = loginEntry.IsEnabled = passwordEntry.IsEnabled = !busy;
        }
    }
}
