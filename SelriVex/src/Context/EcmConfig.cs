/*
 * Exposes per-account settings as typed properties over a string key/value preference store.
 * Booleans are written with ToString and read back through ToBool. Longs are read through ToLong
 * with a -1 default. The password is the one value kept in SecureSource, under a key that
 * EcmContext.PasswordKey builds from URL and LOGIN; everything else lives in Source. URL and LOGIN
 * therefore have to be written before PASSWORD. Several getters derive their result from other
 * stored keys: LOCALE, APPCOLOR, SERVERNAME and USERNAME combine or parse other settings, and the
 * two format-type getters substitute "UNKNOWN" for missing values.
 */
using System;
using SelriVex.Tools;
using static SelriVex.WebService.WebServiceRequests;
using System.Globalization;
using SelriVex.WebService;

namespace SelriVex.Context
{
	/// <summary>
	/// Holds no values of its own beyond the two store references, so two instances over the same
	/// store see the same settings.
	/// </summary>
	public class EcmConfig
	{
        public readonly IPreferences Source;
        /// <summary>
        /// Receives only the password; it is the same object as Source when the constructor got no
        /// secure store.
        /// </summary>
        private readonly IPreferences SecureSource;

        /// <summary>
        /// Without a separate secure store the password is kept in the ordinary preferences.
        /// </summary>
        public EcmConfig(IPreferences source, IPreferences secure = null)
        {
            // Rejecting a null store here lets every property dereference Source without further
            // checks.
            Source = source ?? throw new NullReferenceException();
            SecureSource = secure ?? Source;
        }

        /// <summary>
        /// Online mode defaults to true when the preference was never written.
        /// </summary>
        public bool ONLINEMODE { get { return Source.GetPreference("onlinemode", "true").ToBool(); } set { Source["onlinemode"] = value.ToString(); } }

        /// <summary>
        /// Booleans are stored as the text of bool.ToString(), "True" or "False", and parsed back
        /// through ToBool.
        /// </summary>
        public bool PUSHTOKENINIT { get { return Source["pushtokeninit"].ToBool(); } set { Source["pushtokeninit"] = value.ToString(); } }

        public bool ONLY_USED_FIELDS { get { return Source["onlyusedfields"].ToBool(); } set { Source["onlyusedfields"] = value.ToString(); } }

        /// <summary>
        /// URL and LOGIN together form the password key, and URL is also where SERVERNAME takes the
        /// host from when COMPANY is blank.
        /// </summary>
        public string URL { get { return Source["webserviceurl"]; } set { Source["webserviceurl"] = value; } }

        /// <summary>
        /// May hold a "prefix::name" form; USERNAME returns only the part after the prefix.
        /// </summary>
        public string LOGIN { get { return Source["username"]; } set { Source["username"] = value; } }

        /// <summary>
        /// -1 marks an unset or unparsable tenant.
        /// </summary>
        public long TENANT { get { return Source["tenant"].ToLong(-1); } set { Source["tenant"] = value.ToString(); } }
        public string TENANTREFID { get { return Source["tenantrefid"]; } set { Source["tenantrefid"] = value; } }
        public string USERNAMES { get { return Source["usernames"]; } set { Source["usernames"] = value; } }
        public string USERGROUPS { get { return Source["usergroups"]; } set { Source["usergroups"] = value; } }
        public string USERID { get { return Source["userid"]; } set { Source["userid"] = value; } }
        public string USERDISPLAYNAME { get { return Source["userdisplayname"]; } set { Source["userdisplayname"] = value; } }
        public string PASSWORD
        {
            // The password key is derived from URL and login, so changing either makes the stored
            // password unreachable under the new key; reading returns null until both are set.
            get { return (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(LOGIN)) ? null : SecureSource[EcmContext.PasswordKey(URL, LOGIN)]; }
            set
            {
                // Writing requires URL and LOGIN first, because the key cannot be built without
                // them.
                if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(LOGIN))
                {
                    throw new InvalidContextException("Login and Password must be set before EcmConfig.PASSWORD can be accessed.");
                }
                else
                {
                    SecureSource[EcmContext.PasswordKey(URL, LOGIN)] = value;
                }
            }
        }

        /// <summary>
        /// An explicit locale choice overrides the user's locale; whitespace counts as no choice.
        /// </summary>
        public string LOCALE { get { return string.IsNullOrWhiteSpace(LOCALECHOICE) ? LOCALEUSER : LOCALECHOICE; } }

        public string LOCALEUSER { get { return Source["locale"]; } set { Source["locale"] = value; } }
        public string LOCALECHOICE { get { return Source["localechoice"]; } set { Source["localechoice"] = value; } }
        public string CULTURESTRING { get { return Source["culturestring"]; } set { Source["culturestring"] = value; } }
        /// <summary>
        /// Null and empty both read as "UNKNOWN", so callers cannot tell an unset value from a
        /// stored "UNKNOWN".
        /// </summary>
        public string FORMATTYPE
        {
            get
            {
                var result = Source["formattype"];
                if (string.IsNullOrEmpty(result))
                {
                    return "UNKNOWN";
                }
                return result;
            }
            set { Source["formattype"] = value; }
        }
        /// <summary>
        /// Applies the same "UNKNOWN" substitution as FORMATTYPE, under its own key.
        /// </summary>
        public string LASTSYNC_FORMATTYPE
        {
            get
            {
                var result = Source["lastsyncformattype"];
                if (string.IsNullOrEmpty(result))
                {
                    return "UNKNOWN";
                }
                return result;
            }
            set { Source["lastsyncformattype"] = value; }
        }

        public bool IS_CONNECTED { get { return Source["isconnected"].ToBool(); } set { Source["isconnected"] = value.ToString(); } }

        public bool DisableSSLCheck { get { return Source["disablesslcheck"].ToBool(); } set { Source["disablesslcheck"] = value.ToString(); } }

        public string SERVER_VERSION { get { return Source["serverversion"]; } set { Source["serverversion"] = value; } }

        public string UUID { get { return Source["uuid"]; } set { Source["uuid"] = value; } }
        public string COMPANY { get { return Source["company"]; } set { Source["company"] = value; } }
        public string APPCOLOR
        {
            get
            {
                string result = Source["appcolor"];
                string result2 = Source["corporatecolor"];
                // Falls back to corporatecolor, then to a fixed default; only empty strings are
                // treated as unset, not null.
                if (result == "" && result2 == "")
                {
                    return "#0067b1";
                }
                else
                {
                    // A non-empty appcolor wins over corporatecolor. With appcolor empty and
                    // corporatecolor set, the corporate value is returned instead.
                    return result != "" ? result : result2;
                }
            }
            set { Source["appcolor"] = value; }
        }
        /// <summary>
        /// This property is write-only here: corporatecolor is read back only through the APPCOLOR
        /// fallback, and the next two keys have no getter in this class.
        /// </summary>
        public string CORPORATECOLOR { set { Source["corporatecolor"] = value; } }
        public string SHOW_COMPANYNAME { set { Source["showcompanyname"] = value; } }
        /// <summary>
        /// These keys keep their camelCase spelling. The key literals are the stored names, so
        /// changing one leaves values written earlier under the old key.
        /// </summary>
        public bool SHOW_AGB_ON_DASHBOARD { get { return Source["showAgbOnDashboard"].ToBool(); } set { Source["showAgbOnDashboard"] = value.ToString(); } }
        public bool SHOW_QR_ON_DASHBOARD { get { return Source["showQRScannerOnDashboard"].ToBool(); } set { Source["showQRScannerOnDashboard"] = value.ToString(); } }
        public bool SHOW_WEBCLIENT_ON_DASHBOARD { get { return Source["showWebLinkOnDashboard"].ToBool(); } set { Source["showWebLinkOnDashboard"] = value.ToString(); } }
        public string SUPPORTMAIL { set { Source["supportmail"] = value; } }
        public string LOGONAME { set { Source["logoname"] = value; } }
        public string AGB_URL { get { return Source["settingsurlagb"]; } set { Source["settingsurlagb"] = value; } }

        /// <summary>
        /// A non-blank COMPANY wins. Otherwise the host part of URL is cut out, and an empty URL
        /// gives "".
        /// </summary>
        public string SERVERNAME
        {
            get
            {
                if (string.IsNullOrWhiteSpace(COMPANY))
                {
                    if (string.IsNullOrEmpty(URL))
                    {
                        return "";
                    }
                    try
                    {
                        // When "://" is absent IndexOf gives -1, so begin becomes 2 and is reset
                        // to 0: the host starts at the first character.
                        var begin = URL.IndexOf("://") + 3;
                        if (begin < 3)
                            begin = 0;

                        var end = URL.IndexOf("/", begin);
                        if (end < 0)
                            end = URL.Length;

                        return URL.Substring(begin, end - begin);
                    }
                    catch (Exception)
                    {
                        return URL;
                    }
                }
                else
                {
                    return COMPANY;
                }
            }
        }

        /// <summary>
        /// Strips an optional "prefix::" from the login, e.g. "acme::jdoe" gives "jdoe"; throws
        /// when LOGIN is null.
        /// </summary>
        public string USERNAME
        {
            get
            {
                string username = LOGIN;
                // Only the first "::" counts, so "a::b::c" gives "b::c".
                var separatorIndex = username.IndexOf("::");
                if (separatorIndex < 0)
                {
                    return username;
                }
                return username.Substring(separatorIndex + 2);
            }
        }

        public long LASTGLOBALFILTER
        {
            // Reads -1 when nothing parsable is stored, as TENANT does.
            get { return Source["lastglobalfilter"].ToLong(-1); }
            set { Source["lastglobalfilter"] = value.ToString(); }
        }

        public bool GLOBALFILTERACTIVE
        {
            get { return Source["globalfilteractive"].ToBool(); }
            set { Source["globalfilteractive"] = value.ToString(); }
        }

        /// <summary>
        /// Two filter field slots each keep a choice value and a search field as separate plain
        /// strings under their own keys.
        /// </summary>
        public string LASTGLOBALFILTERFIELD1CHOICEVALUE
        {
            get { return Source["lastglobalfilterfield1choicevalue"]; }
            set { Source["lastglobalfilterfield1choicevalue"] = value; }
        }
        public string LASTGLOBALFILTERFIELD1CHOICESEARCHFIELD
        {
            get { return Source["lastglobalfilterfield1choicesearchfield"]; }
            set { Source["lastglobalfilterfield1choicesearchfield"] = value; }
        }
        public string LASTGLOBALFILTERFIELD2CHOICEVALUE
        {
            get { return Source["lastglobalfilterfield2choicevalue"]; }
            set { Source["lastglobalfilterfield2choicevalue"] = value; }
        }
        public string LASTGLOBALFILTERFIELD2CHOICESEARCHFIELD
        {
            get { return Source["lastglobalfilterfield2choicesearchfield"]; }
            set { Source["lastglobalfilterfield2choicesearchfield"] = value; }
        }

        //Ids
        public long LOCAL_ENTRY_ID
        {
            get {
                // An unset or unparsable value reads as 0.
                if (!long.TryParse(Source["localentryid"], out long result))
                {
                    return 0;
                }
                else
                {
                    return result;
                }
            }
            // Written with the invariant culture so the value parses the same way on any device
            // locale.
            set { Source["localentryid"] = value.ToString(CultureInfo.InvariantCulture); }
        }
	}
}
