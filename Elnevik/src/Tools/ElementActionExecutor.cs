/*
 * Runs two kinds of user-triggered actions: server actions on an element, and field actions on an
 * index mask field. ExecuteElementActionAsync checks its inputs, asks for a comment through a
 * dialog when the action needs one, and hands off to the action's own ExecuteAsync.
 * ExecuteFieldActionAsync branches on the action's Type string to one of these: scan a QR code
 * into the field, open a rich-text editor, open the browser, the dialer, the mail composer, or a
 * map after geocoding an address. The navigation given to the constructor shows alerts, the
 * snackbar and the comment dialog; the navigation passed per call pushes the editor page.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using SelriVex.Control;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Elnevik.UI.PopupDialogs;
using Xamarin.Essentials;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using Elnevik.Navigation;
using SelriVex.Actions;
using SelriVex.Context;

namespace Elnevik.Tools
{
    public class ElementActionExecutor
    {
        readonly INavigation _navigation;
        public ElementActionExecutor(INavigation navigation)
        {
            // A null navigation is rejected here, since the alert, snackbar and comment dialog all
            // go through this reference.
            _navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
        }

        /// <summary>
        /// Runs a server action on an element, asking for a comment when the action needs one and
        /// none was given; NotAvailable when the user cancels the comment.
        /// </summary>
        public async Task<EcmClientAction.ResultState> ExecuteElementActionAsync(EcmClientAction action, string elementId, string commentOverride = null)
        {
            // When offline, the user sees a no-connection alert first; the method does not return
            // here but goes on to the checks and the action call below.
            if (!NetworkUtils.IsOnline)
            {
                await _navigation.ShowAlertDialog(Translator.Dic.Save, Translator.Dic.NoInternetConnection, DialogButtonBar.TYPE.OK, "fa-wifi-slash").ConfigureAwait(true);
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (string.IsNullOrWhiteSpace(elementId))
            {
                throw new ArgumentNullException(nameof(elementId));
            }
            string comment = commentOverride;
            // Only null or "" counts as no comment, so the dialog still opens for "" but a
            // whitespace-only override such as " " is passed through as given.
            if (action.requiresComment && string.IsNullOrEmpty(commentOverride))
            {
                // The comment dialog must open on the UI thread; a cancelled dialog leaves the
                // comment null, and the action is not started.
                comment = await DaguExtensions.UIE(async () => await _navigation.ShowPopupDialog<string>(new CommentDialog()).ConfigureAwait(false)).ConfigureAwait(false);
                if (comment == null) return EcmClientAction.ResultState.NotAvailable;
            }
            // The result state is whatever the action's own ExecuteAsync reports.
            return await action.ExecuteAsync(elementId, comment).ConfigureAwait(false);
        }
        /// <summary>
        /// Types are matched by exact, case-sensitive comparison, so "qr" or an unknown type with a
        /// non-blank value does nothing. The QR branch lies outside the try block below, so
        /// exceptions from scanning reach the caller instead of being logged.
        /// </summary>
        public async Task ExecuteFieldActionAsync(FieldAction action, IMaskFieldController maskFieldController, INavigation navigation, EcmContext ctx)
        {
            //****** Action GetQRString ****************************
            if (action.Type == "QR")
            {
                // Only the QR branch checks maskFieldController for null; the HTML callback also
                // uses it.
                if (maskFieldController == null)
                {
                    throw new ArgumentNullException(nameof(maskFieldController), "Field action \"QR\" requires a reference to IMaskFieldController.");
                }
                if (maskFieldController.FieldEnabled)
                {
                    // An empty or null scan result leaves the field unchanged.
                    var qrstring = await QR.StringFromQR();
                    if (!string.IsNullOrEmpty(qrstring))
                    {
                        // The field value is set on the main thread.
                        Device.BeginInvokeOnMainThread(() => maskFieldController.SetFieldValue(qrstring));
                    }
                }
                else
                {
                    // A disabled field gets a snackbar message and no scan is started.
                    _navigation.ShowSnackBar(Translator.Dic.FieldIsDisabled);
                }
            }
            else
            {
                // A null Value yields null here, which then counts as blank.
                var stringValue = action.Value?.ToString();
                // Blank values end the call silently, except for HTML, which opens the editor even
                // with no content.
                if (string.IsNullOrWhiteSpace(stringValue) && action.Type != "HTML")
                {
                    return;
                }
                try
                {
                    if (action.Type == "HTML")
                    {
                        RichEditorPage editorPage = new RichEditorPage(ctx, stringValue);
                        await navigation.PushAsync(editorPage).ConfigureAwait(false);
                        // The handler writes the editor's result into the field; a null result
                        // leaves the field as it is.
                        editorPage.OnEntrySelected += (html) =>
                        {
                            if (html != null)
                            {
                                maskFieldController.SetFieldValue(html);
                            }
                        };
                    }

                    if (action.Type == "LINK")
                    {
                        if (stringValue != null && !stringValue.StartsWith("http://") && !stringValue.StartsWith("https://"))
                        {
                            stringValue = "http://" + stringValue;
                        }
                        // SystemPreferred lets the platform choose how the page opens.
                        await Browser.OpenAsync(stringValue, BrowserLaunchMode.SystemPreferred);
                    }

                    if (action.Type == "PHONE")
                    {
                        // The raw value is passed to the dialer as the number, without
                        // reformatting.
                        PhoneDialer.Open(stringValue);
                    }

                    if (action.Type == "MAIL")
                    {
                        // The composer opens with the value as the only recipient and an empty
                        // subject and body.
                        await Email.ComposeAsync(new EmailMessage
                        {
                            To = { stringValue },
                            Body = "",
                            Subject = ""
                        });
                    }

                    if (action.Type == "GEOCOORDINATE" || action.Type == "ADDRESS")
                    {
                        // The context's geocoder comes first, then one registered with
                        // DependencyService; ctx may be null.
                        var geoCoder = ctx?.GeoCoder ?? DependencyService.Get<SelriVex.Tools.IGeoCoder>();
                        if (geoCoder == null)
                        {
                            // A missing platform geocoder is only a warning; the address path
                            // below falls back to the Forms Maps geocoder.
                            Log.Warn(LOG_CHANNEL.MISC, "No IGeoCoder on Platform: " + Device.RuntimePlatform + ", using the Forms Maps geocoder");
                        }
                        // A value of the form "lat;lon" opens the map directly; e.g. "48.1;11.5"
                        // gives lat 48.1, lon 11.5 whatever the device's culture.
                        var pos = stringValue.Split(';');
                        double lat, lon;
                        if (pos.Length != 2
                            || !double.TryParse(pos[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                            || !double.TryParse(pos[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                        {
                            // Stays null when geocoding finds nothing, which ends the call without
                            // opening a map.
                            Position? position = null;
                            // The platform's IGeoCoder service is used where one is registered;
                            // otherwise the Forms Maps geocoder.
                            if (geoCoder != null)
                            {
                                (double latitude, double longitude)? coordinate = await geoCoder.GeoCodeAsync(stringValue);
                                if (coordinate.HasValue)
                                {
                                    position = new Position(coordinate.Value.latitude, coordinate.Value.longitude);
                                }
                            }
                            else
                            {
                                // Fallback geocoder, used only when no IGeoCoder was found.
                                var geoCoderStd = new Xamarin.Forms.Maps.Geocoder();
                                var approximateLocations = await geoCoderStd.GetPositionsForAddressAsync(stringValue);
                                // The first position returned wins; every further match is logged
                                // as a warning and ignored.
                                foreach (var location in approximateLocations)
                                {
                                    if (!position.HasValue)
                                    {
                                        position = location;
                                    }
                                    else
                                    {
                                        Log.Warn(LOG_CHANNEL.MISC, "Found multiple Address for " + stringValue + " : " + location.Latitude.ToString() + "Lat " + location.Longitude.ToString() + "Long");
                                    }
                                }
                            }
                            // An address that cannot be resolved is logged as an error and no map
                            // opens.
                            if (!position.HasValue)
                            {
                                Log.Error(LOG_CHANNEL.MISC, "GeoCoder hasValue == false : " + stringValue);
                                return;
                            }
                            lat = position.Value.Latitude;
                            lon = position.Value.Longitude;
                        }

                        // Reached either from the parsed "lat;lon" pair or from the geocoded
                        // position.
                        var mapLocation = new Location(lat, lon);
                        // The map pin is labelled with the original value, not the coordinates.
                        var mapOptions = new MapLaunchOptions { Name = stringValue };
                        await Xamarin.Essentials.Map.OpenAsync(mapLocation, mapOptions);
                    }
                }
                catch (Exception ex)
                {
                    // All failures are only logged under the MISC channel, whatever the action
                    // type.
                    Log.Error(LOG_CHANNEL.MISC, Translator.Dic.ActionCanNotPerformed + $" (type: {action.Type}, value:{stringValue} error:" + ex.Message + ")");
                }
            }
        }
    }
}
