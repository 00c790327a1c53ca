/*
 * Holds the app's user-interface texts as static string properties and loads per-language
 * translation lists from XML resources embedded in the assembly. Init rebuilds the table of
 * supported language codes, falls back to "std" for unknown codes, and reads the XML for the
 * chosen language only when nothing is cached yet or the language has changed. The parsed list is
 * cached in a static field, and CurrentLanguage records which language it belongs to. Each text
 * property is read-only outside the class and starts with English text from its initializer.
 */
using System;
using System.Collections.Generic;
namespace Translator
{
	public class Dic
	{
		/// <summary>
		/// Cache of the most recently loaded translation list, shared by every caller of Init. It
		/// is null before the first successful load and again while a load is running, so a load
		/// that fails leaves it null.
		/// </summary>
		private static List<Translation> trans;
		/// <summary>
		/// Starts as "std" even though nothing is loaded yet, so it cannot on its own show that a
		/// list is cached. Init also checks trans for null, and it changes this value only after a
		/// load has succeeded.
		/// </summary>
		public static string CurrentLanguage { get; private set; } = "std";
		/// <summary>
		/// Maps each supported language code to a display text, mostly written as the English name,
		/// a bar, and the native name. It is null until the first Init call, and each call replaces
		/// it with a new dictionary.
		/// </summary>
		public static Dictionary<string, string> allLangs;
		/// <summary>
		/// Returns the translation list for the given language code, loading it from the embedded
		/// resource only when needed. An unknown code gives the "std" list rather than an error,
		/// but a code with no matching resource throws. Calling it twice with the same code reads
		/// the resource once; the second call returns the cached list.
		/// </summary>
		public static List<Translation> Init(string newLanguage)
		{
			// A new dictionary on every call, so the Add calls below never hit keys left from an
			// earlier call. Code still holding the old dictionary keeps the old object, not this
			// one.
			allLangs = new  Dictionary<string, string>();
			// "std" is both the English entry and the fallback code used below, and it becomes
			// part of the resource name, so it must match an embedded file suffix.
			allLangs.Add("std", "english");
			allLangs.Add("de", "german | deutsch");
			allLangs.Add("zh", "chinese | 中国");
			// The "(experimental)" marker is plain display text inside the value; no code here
			// reads it or treats these languages differently.
			allLangs.Add("ar", "arabic (experimental) | العربية");
			allLangs.Add("cs", "czech (experimental) | český jazyk");
			allLangs.Add("da", "danish (experimental) | dansk");
			allLangs.Add("fr", "frensh (experimental) | français");
			allLangs.Add("el", "greek (experimental)| ελληνικά");
			allLangs.Add("hi", "hindi (experimental) | हिन्दी");
			allLangs.Add("it", "italian (experimental) | italiano");
			allLangs.Add("ja", "japanese (experimental) | 日本の");
			allLangs.Add("ms", "malay (experimental) |  بهاسا ملايو\u200E");
			allLangs.Add("pl", "polish (experimental) | język polski");
			allLangs.Add("pt", "portuguese (experimental) | português");
			allLangs.Add("ru", "russian (experimental) | русский");
			allLangs.Add("es", "spanish (experimental) | español");
			allLangs.Add("sv", "swedish (experimental) | svenska");
			allLangs.Add("ta", "tamil (experimental) | தமிழ்");
			allLangs.Add("tr", "turkish (experimental) | Türkçe");
			// Only the keys added above count as supported. For example, "xx" becomes "std", while
			// "de" is kept. A null code makes ContainsKey throw ArgumentNullException before any
			// fallback happens.
			if (!allLangs.ContainsKey(newLanguage))
			{
				newLanguage = "std";
			}

			// Reloads when nothing is cached or the language differs. First Init("de"): trans is
			// null, so de is loaded. Second Init("de"): the cache is returned with no reading.
			// Then Init("fr"): "fr" differs from "de", so fr is loaded. Then Init("xx"): it
			// becomes "std", which differs from "fr", so std is loaded.
			if (trans == null || newLanguage != CurrentLanguage)
			{
				// Clears the cache before reading. If any step below throws, trans stays null, and
				// the next call retries even with the same code, because the null check alone
				// forces a reload.
				trans = null;
				// Builds the resource name from the code. For "de" it is
				// "TranslatorLibrary.TranslationResource.translation_de.xml", looked up in the
				// assembly that defines Translation. Resource names are matched case-sensitively.
				// The using block disposes the stream once the XML has been read.
				using (System.IO.Stream s = typeof(Translation).Assembly.GetManifestResourceStream("TranslatorLibrary.TranslationResource.translation_" + newLanguage + ".xml"))
				{
					// GetManifestResourceStream returns null when no resource has that name. That
					// happens for a listed code whose XML file is not embedded under exactly this
					// name.
					if (s == null)
					{
						// At this point trans is null and CurrentLanguage still names the previous
						// language, so the cache and the recorded language stay consistent.
						throw new Exception("Failed to open translationFile for new language '" + newLanguage + "'");
					}
					// Parses the whole stream into memory while it is still open. Malformed XML
					// throws here, with the same outcome as a missing resource.
					System.Xml.Linq.XDocument xd = System.Xml.Linq.XDocument.Load(s);
					// The parsed list becomes the new cache for every later call with this
					// language.
					trans = XmlTranslation.ReadXmlTranslations(null, xd);
				}

				// Updated only after a successful parse, so CurrentLanguage always describes the
				// list held in trans whenever trans is not null.
				CurrentLanguage = newLanguage;
			}

			// Returns the cached list object itself, not a copy. Every caller gets the same
			// instance, and changes made through one reference are seen by later callers until the
			// next reload replaces it.
			return trans;
		}
		/// <summary>
		/// From here on, every text is a static auto-property with a private setter, so only code
		/// inside Dic can change it. The initializer gives the English text that is returned until
		/// such an assignment happens.
		/// </summary>
		public static string Cancel { get; private set; } = "Cancel";
		public static string Ok { get; private set; } = "Ok";
		public static string Yes { get; private set; } = "Yes";
		public static string No { get; private set; } = "No";
		public static string Back { get; private set; } = "Back";
		public static string New { get; private set; } = "New";
		public static string Save { get; private set; } = "Save";
		public static string Delete { get; private set; } = "Delete";
		public static string Accept { get; private set; } = "Accept";
		public static string Saved { get; private set; } = "Saved";
		public static string Online { get; private set; } = "Online";
		public static string Offline { get; private set; } = "Offline";
		public static string Warning { get; private set; } = "Warning";
		public static string Create { get; private set; } = "Create";
		public static string Add { get; private set; } = "Add";
		public static string CurrentConnection { get; private set; } = "Current Connection";
		public static string ResetConnection { get; private set; } = "Reset Connection";
		public static string ResetConnectionAndReconnect { get; private set; } = "Reset Connection and reconnect";
		public static string DeleteConnection { get; private set; } = "Delete Connection";
		/// <summary>
		/// A full question, unlike the short button labels above, so it fits as dialog body text
		/// next to labels such as Yes and No.
		/// </summary>
		public static string WantResetConnection { get; private set; } = "Do you want to reset the connection?";
		public static string Settings { get; private set; } = "Settings";
		public static string SystemSettings { get; private set; } = "System settings";
		public static string AppSettings { get; private set; } = "System App settings";
		public static string Connection { get; private set; } = "Connection";
		public static string WebServiceUrl { get; private set; } = "WebService URL";
		public static string Username { get; private set; } = "Username";
		public static string Password { get; private set; } = "Password";
		public static string ResetApp { get; private set; } = "Reset App";
		public static string Reset { get; private set; } = "Reset";
		/// <summary>
		/// Holds a warning sentence rather than a label, despite its name.
		/// </summary>
		public static string ResetAllData { get; private set; } = "All data will be fully and irreversibly erased!";
		public static string AppIsReset { get; private set; } = "App is reset!";
		public static string SyncAs { get; private set; } = "Sync as";
		public static string Smartphone { get; private set; } = "Smartphone";
		public static string Tablet { get; private set; } = "Tablet";
		public static string Camera { get; private set; } = "Camera";
		public static string SavePhotosInGallery { get; private set; } = "Save photos to gallery (local)";
		public static string Resolution { get; private set; } = "Resolution";
		public static string Low { get; private set; } = "Low";
		public static string Medium { get; private set; } = "Medium";
		/// <summary>
		/// The name says Maximum but the text is "High", which pairs with Low and Medium above as a
		/// three-level scale.
		/// </summary>
		public static string Maximum { get; private set; } = "High";
		public static string Version { get; private set; } = "Version";
		public static string SynchronizationLog { get; private set; } = "Synchronization Log";
		public static string Synchronization { get; private set; } = "Synchronization";
		public static string Synchronize { get; private set; } = "Synchronize";
		public static string ReportBug { get; private set; } = "Report Bug";
		public static string Imprint { get; private set; } = "Imprint";
		public static string DataProtection { get; private set; } = "Data protection";
		public static string YourName { get; private set; } = "Your name:";
		public static string YourEmail { get; private set; } = "Your e-mail address:";
		public static string BugDescription { get; private set; } = "Bug description:";
		/// <summary>
		/// Lower-case property name with the text "Send Mail"; a separate SendEmail property
		/// further down holds "Send email", so the two can differ on screen.
		/// </summary>
		public static string sendMail { get; private set; } = "Send Mail";
		public static string Language { get; private set; } = "Language";
		public static string TermsAndConditions { get; private set; } = "Terms and conditions";
		public static string Current { get; private set; } = "Current";
		public static string Gallery { get; private set; } = "Gallery";
		public static string PhotosWillSaveInGallery { get; private set; } = "Photos are stored in the gallery.";
		public static string PhotosWillNotSaveInGallery { get; private set; } = "Photos are not stored in the gallery.";
		public static string PleaseSync { get; private set; } = "Please sync!";
		public static string SyncSmartphone { get; private set; } = "You need to sync again, to get optimized data for smartphones.";
		public static string SyncTablet { get; private set; } = "You need to sync again, to get optimized data for tablets.";
		public static string SyncEndedWantResume { get; private set; } = "Sync ended unexpectedly, would you like to resume the synchronization?";
		public static string Photos { get; private set; } = "Photos";
		public static string Context { get; private set; } = "Context";
		public static string HybridMode { get; private set; } = "Hybrid mode";
		public static string ChangeLog { get; private set; } = "Changelog";
		public static string Notification { get; private set; } = "Notification";
		public static string SecuritySettings { get; private set; } = "Security settings";
		public static string HoldFingerprint { get; private set; } = "Tap your finger on the fingerprint sensor.";
		public static string FingerprintSuccess { get; private set; } = "Fingerprint accepted!";
		public static string FingerprintFailed { get; private set; } = "Fingerprint could not be recognized!";
		public static string NotSetUp { get; private set; } = "not set up";
		public static string ExitDebug { get; private set; } = "Do you want to leave the Debug mode?";
		public static string StartDebug { get; private set; } = "Do you want to enter the Debug mode?";
		/// <summary>
		/// The "### ... ###" texts here wrap a title in hash marks, unlike the plain labels around
		/// them.
		/// </summary>
		public static string Mask { get; private set; } = "### Mask ###";
		public static string Data { get; private set; } = "### Data ###";
		public static string TmpChanges { get; private set; } = "### temporary (mask-)changes ###";
		public static string MaskRules { get; private set; } = "### Rules ###";
		public static string MaskFields { get; private set; } = "### Mask Fields ###";
		public static string IndexMask { get; private set; } = "### Index mask ###";
		public static string QueryMask { get; private set; } = "### Query mask ###";
		public static string Title { get; private set; } = "Title";
		/// <summary>
		/// Contains embedded \n line breaks with spaces next to them, so the text spans several
		/// lines when shown and some lines begin with a space.
		/// </summary>
		public static string HybridModeDescription { get; private set; } = "In this version we introduce the hybrid mode.\n All offline Entries are now also available online. \n You can switch to online- or offline-mode with the new cloud-button in the bottom left corner of the dashboard.";
		public static string ReEnterPassword { get; private set; } = "Please enter your password again.";
		public static string SwitchToOnline { get; private set; } = "Switch to online view";
		public static string SwitchToOffline { get; private set; } = "Switch back to offline view";
		public static string DataChangesAvailable { get; private set; } = "Data changes are available online.";
		public static string SearchOnline { get; private set; } = "Continue searching online...";
		public static string SynchronisationOverview { get; private set; } = "Synchronization overview";
		public static string Start { get; private set; } = "Start";
		public static string LocalChanges { get; private set; } = "Local changes";
		public static string NewFormConfigurations { get; private set; } = "New mask configurations";
		public static string ChangedDefinitions { get; private set; } = "Changed definitions";
		/// <summary>
		/// The property name says DDSs while the text says "DDCs"; the text is what users see.
		/// </summary>
		public static string DDSsWithDatachanges { get; private set; } = "DDCs with datachanges";
		public static string RegisterDevice { get; private set; } = "Register device in WebService..";
		public static string DeviceType { get; private set; } = "Device type";
		public static string UserInfo { get; private set; } = "User information";
		public static string GetUserInformations { get; private set; } = "Loading user information";
		public static string CustomerInformations { get; private set; } = "Customer information";
		public static string GetCustomerInformations { get; private set; } = "Loading customer information";
		public static string Datasets { get; private set; } = "Datasets";
		public static string RequestDatasets { get; private set; } = "Requesting datasets";
		public static string LocalEntries { get; private set; } = "Local entries";
		public static string PrepareUpload { get; private set; } = "Preparing upload";
		public static string UploadLocalEntries { get; private set; } = "Uploading local entries";
		/// <summary>
		/// Ends with a colon and a space, so any text joined to it follows directly without more
		/// spacing.
		/// </summary>
		public static string UploadMapping { get; private set; } = "Uploading mapping: ";
		public static string Forms { get; private set; } = "Masks";
		public static string FormsLoading { get; private set; } = "Loading masks";
		public static string LoadFormsConfiguration { get; private set; } = "Loading mask configurations";
		public static string LoadIndexdefintions { get; private set; } = "Loading Indexdefinitions";
		public static string WebServiceLogin { get; private set; } = "Webservice login";
		public static string UploadSynchronizationStatistics { get; private set; } = "Uploading synchronization statistics";
		public static string SynchronizationCompleted { get; private set; } = "Synchronization completed!";
		public static string Error { get; private set; } = "Error";
		public static string Errors { get; private set; } = "Errors";
		public static string Completed { get; private set; } = "Completed";
		public static string SynchronizationCompletedSuccessfully { get; private set; } = "Synchronization completed successfully!";
		/// <summary>
		/// The wording is in the stored text as it stands; changing the property name does not
		/// change what is displayed.
		/// </summary>
		public static string TheSynchronizationWillCanceldPleaseWait { get; private set; } = "Synchronization will be canceld, please wait...";
		public static string CancelSynchronization { get; private set; } = "Cancel synchronization";
		public static string DoYouWantCancelTheSynchronization { get; private set; } = "Do you want to cancel the synchronization?";
		public static string NoSynchronizationLogFound { get; private set; } = "No synchronization log found.";
		public static string Success { get; private set; } = "Success";
		public static string OverallProgress { get; private set; } = "Overall progress";
		public static string NotSynchronized { get; private set; } = "Not synchronized";
		public static string CouldNotConnectToTheServer { get; private set; } = "Could not connect to the server!";
		public static string PleasCheckSettings { get; private set; } = "Please check the settings!";
		public static string SynchronizationWasCanceld { get; private set; } = "Synchronization was canceled!";
		public static string OpenLLogForMoreInformation { get; private set; } = "Open the synchronization log for more information.";
		public static string SynchronizationCompoletedWithErrors { get; private set; } = "Synchronization ended with errors.";
		/// <summary>
		/// Starts in lower case with no subject, so any text placed before it has to supply the
		/// start of the sentence.
		/// </summary>
		public static string WasNotCompletelySynchronized { get; private set; } = "data sources not completely synchronized.";
		/// <summary>
		/// Same text as NewFormConfigurations above; the two are separate properties, so changing
		/// one does not change the other.
		/// </summary>
		public static string NewMaskConfigurations { get; private set; } = "New mask configurations";
		/// <summary>
		/// Paired with NewMaskConfigurations as a title and its description;
		/// ChangedIndexDefinitions and its description below follow the same pattern.
		/// </summary>
		public static string NewMaskConfigurationsDescription { get; private set; } = "New / changed mask configurations available";
		public static string ChangedIndexDefinitions { get; private set; } = "Changed index definitions";
		public static string ChangedIndexDefinitionsDescription { get; private set; } = "New / changed index definitions available";
		public static string NewEntriesFor { get; private set; } = "New entries for:";
		public static string Changed { get; private set; } = "Changed";
		public static string Change { get; private set; } = "Change";
		public static string NewFiles { get; private set; } = "New files";
		public static string NoConnectionToServer { get; private set; } = "No connection to the server!";
		public static string YouAreOffline { get; private set; } = "You are offline!";
		public static string BadConnection { get; private set; } = "Bad connection!";
		public static string TimeOut { get; private set; } = "Timeout";
		public static string VeryBadConnection { get; private set; } = "Very bad connection!";
		public static string Initialize { get; private set; } = "Initialize";
		public static string Download { get; private set; } = "Download";
		public static string Forced { get; private set; } = "Forced";
		public static string AccessDataInvalid { get; private set; } = "Invalid credentials!";
		public static string SyncFailed { get; private set; } = "Synchronization failed";
		public static string SyncFailedDesc { get; private set; } = "The synchronization failed. See sync log for more information.";
		public static string DeleteChangelog { get; private set; } = "Do you want to delete the changelog?";
		public static string Log { get; private set; } = "Log";
		public static string SyncWasCanceld { get; private set; } = "The synchronization was aborted.";
		public static string BackToDashboard { get; private set; } = "Back to the dashboard";
		public static string UserOverview { get; private set; } = "User Overview";
		public static string CreateNewUser { get; private set; } = "Add new Userconnection";
		public static string FilesNotDownloaded { get; private set; } = "Files not downloaded.";
		public static string YouAreInOfflineMode { get; private set; } = "You are in offline mode.";
		/// <summary>
		/// The odd spelling is only in the property name; the shown text is correctly worded.
		/// </summary>
		public static string YouAreInfOnlineMode { get; private set; } = "You are in online mode.";
		public static string UnsynchronizedData { get; private set; } = "There are unsynchronized data.";
		public static string LikeToSynchronizeBefore { get; private set; } = "Would you like to synchronize before?";
		public static string UnsynchronizedDataIn { get; private set; } = "unsynchronized changes in";
		public static string OnlyOnlineAvailable { get; private set; } = "only online available";
		/// <summary>
		/// Holds "Context", the same text as the Context property; the name Tenant and the text
		/// differ, and each property is set on its own.
		/// </summary>
		public static string Tenant { get; private set; } = "Context";
		public static string RunningTasks { get; private set; } = "Running Tasks";
		public static string RunningTask { get; private set; } = "Running Task";
		public static string FailedTasks { get; private set; } = "Failed Tasks";
		public static string FailedTask { get; private set; } = "Failed Task";
		/// <summary>
		/// Singular and plural forms are stored as separate properties, here and in the Task and
		/// LocalEntry pairs, and this class does not choose between them by count.
		/// </summary>
		public static string Package { get; private set; } = "package";
		public static string Packages { get; private set; } = "packages";
		public static string PendingTasks { get; private set; } = "Waiting for pending tasks to complete.";
		public static string UnsynchronizedLocalEntriesAvailable { get; private set; } = "unsynchronized local entries available.";
		/// <summary>
		/// The singular twin of the line above; both start in lower case, so they read as following
		/// a number or other lead-in.
		/// </summary>
		public static string UnsynchronizedLocalEntryAvailable { get; private set; } = "unsynchronized local entry available.";
		public static string UpdateDeviceInfo { get; private set; } = "Updating device information";
		public static string GlobalFilterLoading { get; private set; } = "Loading global-filter";
		public static string LoadingDatasets { get; private set; } = "Loading datasets";
		public static string Loaddefintions { get; private set; } = "Loading definitions";
		public static string Welcome { get; private set; } = "Welcome";
		public static string LoginErrorCredentials { get; private set; } = "Login failed, please check credentials!";
		public static string ChooseTenant { get; private set; } = "Please choose a context:";
		public static string CheckServerUrl { get; private set; } = "Please check server URL!";
		public static string URLIsEmpty { get; private set; } = "URL is empty!";
		public static string UsernameIsEmpty { get; private set; } = "Username is empty!";
		public static string PasswordIsEmpty { get; private set; } = "Password is empty!";
		public static string Attention { get; private set; } = "Attention";
		/// <summary>
		/// A confirmation question about sending sync traffic over plain http, meant to be answered
		/// with the Yes/No texts.
		/// </summary>
		public static string ReallyWantSyncHttp { get; private set; } = "Do you really want to sync using an unsecure connection (http)?";
		public static string UsernameOrPasswordNotValid { get; private set; } = "Username or password not valid!";
		public static string Conditions { get; private set; } = "conditions";
		public static string Login { get; private set; } = "Login";
		public static string WithoutAccount { get; private set; } = "Without account";
		public static string ContinueWithoutAnAccount { get; private set; } = "Continue without an account. (Fabrikam - News)";
		public static string Available { get; private set; } = "available";
		public static string InternalStorage { get; private set; } = "internal storage";
		public static string ExternalStorage { get; private set; } = "external storage";
		public static string Memory { get; private set; } = "memory";
		public static string WrongFormat { get; private set; } = "Wrong format!";
		public static string MissingCryptoKey { get; private set; } = "Key is required for decryption!";
		public static string DeleteError { get; private set; } = "Entry could not be deleted.";
		public static string ActionCanNotPerformedMissingInternet { get; private set; } = "Action can not be performed: no internet connection";
		public static string ActionCanNotPerformed { get; private set; } = "Action can not be performed!";
		public static string NoInternetConnection { get; private set; } = "No Internet connection!";
		public static string YouUseMobileConnection { get; private set; } = "You use mobile internet connection!";
		/// <summary>
		/// Ends with a colon, like UploadMapping, so any detail shown after it reads as the
		/// continuation.
		/// </summary>
		public static string ErrorLoadingIndexMask { get; private set; } = "Error loading index mask:";
		public static string FileHasBeenChanged { get; private set; } = "File has been changed!";
		public static string SaveNotPossible { get; private set; } = "Saving not possible.";
		public static string PleaseFillMandatoryFields { get; private set; } = "Please fill in mandatory fields!";
		public static string ImageCouldNotBeSaved { get; private set; } = "Image could not be saved.";
		public static string QueryNotPossible { get; private set; } = "Query not possible!";
		public static string Search { get; private set; } = "Search";
		public static string TreeFilter { get; private set; } = "Tree filter";
		public static string Information { get; private set; } = "Information";
		public static string NoIndexMask { get; private set; } = "No index mask defined!";
		public static string Sorting { get; private set; } = "Sorting";
		public static string WithCamera { get; private set; } = "With camera";
		public static string WithFile { get; private set; } = "With file";
		public static string WithoutFile { get; private set; } = "Without file";
		public static string WithImage { get; private set; } = "With image";
		public static string NewEntry { get; private set; } = "New entry";
		public static string Other { get; private set; } = "Other";
		public static string ConnectionError { get; private set; } = "Connection error";
		public static string Note { get; private set; } = "Note";
		public static string Custom { get; private set; } = "Custom";
		public static string OnlyCustomFilterCanBeDeleted { get; private set; } = "Only custom filters can be deleted!";
		public static string OnlyCustomFilterCanBeModified { get; private set; } = "Only custom filters can be modified!";
		public static string Question { get; private set; } = "Question";
		public static string Confirm { get; private set; } = "Confirm";
		public static string MovePin { get; private set; } = "Move pin?";
		public static string ErrorWhileMoving { get; private set; } = "An error occurred while moving!";
		public static string EntrySaved { get; private set; } = "Entry saved!";
		/// <summary>
		/// The text is kept exactly as written in the initializer, including its spelling.
		/// </summary>
		public static string RecordCouldNotSaved { get; private set; } = "Record coult not be saved!";
		public static string PleaseWait { get; private set; } = "Please wait!";
		public static string WantDeleteEntry { get; private set; } = "Do you really want to delete this entry?";
		public static string Actions { get; private set; } = "Actions";
		public static string ActionNotStarted { get; private set; } = "Action not started!";
		public static string SaveChangesBeforeNavigation { get; private set; } = "Save changes before navigation?";
		public static string AlreadyAccepted { get; private set; } = "Already accepted.";
		public static string NoFileAvailable { get; private set; } = "No file available.";
		public static string PlanNotAvailable { get; private set; } = "Plan not available.";
		/// <summary>
		/// The text runs the two words together as "Pintype", while Pin and Pins below are separate
		/// labels.
		/// </summary>
		public static string PinType { get; private set; } = "Pintype";
		public static string CouldNotDownloadFile { get; private set; } = "Could not download file.";
		public static string IsNotSupported { get; private set; } = "is not supported";
		public static string Pin { get; private set; } = "Pin";
		public static string Pins { get; private set; } = "Pins";
		public static string MultiValueField { get; private set; } = "Multivalue field";
		public static string WaitingForLocationService { get; private set; } = "Waiting for GPS signal...";
		public static string PleaseActivateLocationService { get; private set; } = "Please activate location services on your device!";
		public static string Clipboard { get; private set; } = "Clipboard";
		public static string AddDataToClipboard { get; private set; } = "Add data to clipboard";
		public static string CreateFromClipboard { get; private set; } = "Entry was created from the clipboard!";
		public static string FieldIsDisabled { get; private set; } = "Field is disabled.";
		/// <summary>
		/// Holds the literal tokens ##Errors## and ##Total##; nothing in this class replaces them,
		/// so they show as-is unless the caller substitutes values.
		/// </summary>
		public static string EntriesCouldNotBeSaved { get; private set; } = "##Errors## / ##Total## entries could not be saved!";
		/// <summary>
		/// Holds the literal token ##Count##, handled the same way as the tokens in the line above.
		/// </summary>
		public static string EntriesSaved { get; private set; } = "##Count## entries saved!";
		public static string Export { get; private set; } = "Export";
		public static string Import { get; private set; } = "Import";
		public static string Share { get; private set; } = "Share";
		public static string Replace { get; private set; } = "Replace";
		public static string ReplaceCurrentFile { get; private set; } = "Do you want to replace the current file?";
		public static string ExportVCard { get; private set; } = "Export VCard";
		public static string PermissionRequired { get; private set; } = "Permission required";
		public static string ChangeCameraPermission { get; private set; } = "Please change the camera permission in the settings";
		public static string Color { get; private set; } = "Color";
		public static string StrokeWidth { get; private set; } = "Stroke width";
		public static string DataLoading { get; private set; } = "Data is still loading.";
		public static string Empty { get; private set; } = "Empty";
		public static string EmptyStateHint { get; private set; } = "No data exists";
		public static string Date { get; private set; } = "Date";
		public static string Time { get; private set; } = "Time";
		public static string DateTime { get; private set; } = "Date-Time";
		public static string Refresh { get; private set; } = "Refresh";
		public static string NoEntries { get; private set; } = "no entries";
		public static string ClearField { get; private set; } = "Clear field";
		public static string LoadingMore { get; private set; } = "Loading more entries...";
		/// <summary>
		/// Holds "Other", the same text as the Other property; the two are set separately.
		/// </summary>
		public static string Others { get; private set; } = "Other";
		public static string NewQRFilter { get; private set; } = "New QRCode Filter";
		public static string DashboardFilter { get; private set; } = "Dashboard Filter";
		public static string ElementActions { get; private set; } = "Element Actions";
		/// <summary>
		/// Combines a notice and a yes/no question in one text, so it fits a confirmation dialog.
		/// </summary>
		public static string ElementActionsOnlyAvailableOnline { get; private set; } = "Element actions are only available online! Change to online mode now?";
		public static string ShowChangeLog { get; private set; } = "Show changelog";
		public static string NewVersion { get; private set; } = "New version";
		public static string Alert { get; private set; } = "Alert";
		public static string DateTimeDialogTitle { get; private set; } = "Select Date/Time";
		public static string DateDialogTitle { get; private set; } = "Select Date";
		public static string TimeDialogTitle { get; private set; } = "Select Time";
		public static string DateTimeDialogSearchHint { get; private set; } = "Search ...";
		/// <summary>
		/// Weekday short names for the picker, one property per day, listed Monday to Sunday.
		/// </summary>
		public static string DateTimePickerWeekdayMon { get; private set; } = "Mon";
		public static string DateTimePickerWeekdayTue { get; private set; } = "Tue";
		public static string DateTimePickerWeekdayWed { get; private set; } = "Wed";
		public static string DateTimePickerWeekdayThu { get; private set; } = "Thu";
		public static string DateTimePickerWeekdayFri { get; private set; } = "Fri";
		public static string DateTimePickerWeekdaySat { get; private set; } = "Sat";
		public static string DateTimePickerWeekdaySun { get; private set; } = "Sun";
		/// <summary>
		/// Uses an underscore in the name, unlike the PascalCase names around it; the text itself
		/// is independent of the name.
		/// </summary>
		public static string Reason_Required { get; private set; } = "Reason required!";
		public static string State_Reason { get; private set; } = "Please state a reason!";
		public static string InsertLabelText { get; private set; } = "Insert Text";
		public static string SendEmail { get; private set; } = "Send email";
		public static string DialingPhoneNumber { get; private set; } = "Dialing phone number";
		public static string OpenWebsite { get; private set; } = "Open website";
		public static string StartNavigation { get; private set; } = "Start navigation";
		public static string SetValue { get; private set; } = "Set value";
		public static string SetComment { get; private set; } = "Set comment";
		public static string CreateReport { get; private set; } = "Create report";
		public static string SaveReport { get; private set; } = "Save report";
		public static string OpenMask { get; private set; } = "Open mask";
		public static string NoActions { get; private set; } = "No actions available.";
		public static string PleaseCheckFormat { get; private set; } = "Please check format!";
		public static string RightFormat { get; private set; } = "Right format:";
		public static string QRCode { get; private set; } = "QR Code";
		public static string QRScanner { get; private set; } = "QR scanner";
		public static string ScanFailed { get; private set; } = "Scan failed!";
		/// <summary>
		/// The words from here to SmallerOrEqual name comparison choices. Smaller and LessThan are
		/// separate properties with different texts.
		/// </summary>
		public static string Equal { get; private set; } = "equal";
		public static string Similar { get; private set; } = "similar";
		public static string NotSimilar { get; private set; } = "not similar";
		public static string Smaller { get; private set; } = "smaller";
		public static string Greater { get; private set; } = "greater";
		public static string LessThan { get; private set; } = "less than";
		public static string GreaterOrEqual { get; private set; } = "greater or equal";
		public static string SmallerOrEqual { get; private set; } = "smaller or equal";
		public static string Filter { get; private set; } = "Filter";
		public static string FilterValues { get; private set; } = "Filter-Values";
		public static string GlobalFilter { get; private set; } = "Global-filter";
		/// <summary>
		/// Written in lower case, unlike EnableGlobalFilter two lines below; each keeps its own
		/// capitalisation.
		/// </summary>
		public static string DisableGlobalFilter { get; private set; } = "disable global-filter";
		public static string LoadGlobalFilter { get; private set; } = "Loading global-filters";
		public static string EnableGlobalFilter { get; private set; } = "Enable global filter";
		public static string ErrorDescription { get; private set; } = "Error description:";
		public static string EnterName { get; private set; } = "Please enter your name!";
		public static string PleaseEnterValidEmail { get; private set; } = "Please enter a valid email address!";
		public static string PleaseEnterValidErrorDescription { get; private set; } = "Please enter a valid error description!";
		public static string SolvedIssues { get; private set; } = "solved issues";
		/// <summary>
		/// The text "NewFeature" has no space, exactly as stored.
		/// </summary>
		public static string NewFeature { get; private set; } = "NewFeature";
		public static string ConnectionNotSetup { get; private set; } = "Connection is not set up yet.";
		public static string DatabaseError { get; private set; } = "A database error has occurred.";
		public static string DatabaseAccessFailed { get; private set; } = "Access to database has failed.";
		public static string WebserviceError { get; private set; } = "A webservice error has occurred.";
		/// <summary>
		/// Describes a bad-credentials error reported by the web service, separate from
		/// AccessDataInvalid and UsernameOrPasswordNotValid above, which hold shorter texts.
		/// </summary>
		public static string InvalidAccessData { get; private set; } = "Invalid accessdata, the web service reports an error.";
		public static string SynchronisationInterrupted { get; private set; } = "The synchronization was interrupted.";
		public static string ServerURLInvalid { get; private set; } = "The server URL is invalid.";
		public static string ServerSessionExpired { get; private set; } = "Your web server session has expired.";
		/// <summary>
		/// The name says critical while the text says the sync "failed with errors";
		/// NotCriticalSyncError below holds the milder wording.
		/// </summary>
		public static string SynchronisationCruitalException { get; private set; } = "The synchronization failed with errors.";
		public static string NotCriticalSyncError { get; private set; } = "A synchronization error occurred.";
		public static string ErrorOccured { get; private set; } = "An error has occurred in the app.";
		public static string InternalError { get; private set; } = "An internal error occured.";
		public static string DocumentNotFound { get; private set; } = "Document could not be found.";
		public static string InvalidResponse { get; private set; } = "Response from server was invalid.";
		public static string WSFileNotFound { get; private set; } = "WebService could not find file.";
		public static string DownloadFiles { get; private set; } = "Download files";
		public static string WebServiceFault { get; private set; } = "WebService fault";
		public static string GivenIdendityNotExist { get; private set; } = "The given identity does not exist!";
		public static string NoFilesForEntry { get; private set; } = "The given entry does not have any files attached.";
		public static string NoFile { get; private set; } = "No file";
		public static string UploadFile { get; private set; } = "Upload file";
		/// <summary>
		/// Contains a \n line break between its two sentences, so it is shown on two lines.
		/// </summary>
		public static string NoFilesForEntryTapToDownload { get; private set; } = "This entry does not have any files attached.\nPlease click the icon to upload a file.";
		public static string NotSupported { get; private set; } = "Not supported";
		public static string General { get; private set; } = "General";
		public static string Placeholder { get; private set; } = "Placeholder";
		public static string LocalFiles { get; private set; } = "Local Files";
		public static string SqlPage { get; private set; } = "SQL-Page";
		public static string LeakPage { get; private set; } = "Let's Leak!";
		/// <summary>
		/// Ends with a colon, so a list of records is expected to follow.
		/// </summary>
		public static string ChangeFilesUpload { get; private set; } = "Records that will be updated on the next sync:";
		public static string YouHaveLeftTheApp { get; private set; } = "You have left the app.";
		/// <summary>
		/// Remove and Choose are single lower-case words, so they suit inline actions rather than
		/// titles.
		/// </summary>
		public static string Remove { get; private set; } = "remove";
		public static string Choose { get; private set; } = "choose";
		public static string NoProjectSelected { get; private set; } = "no project selected";
		public static string OnlineChanges { get; private set; } = "Online changes";
		/// <summary>
		/// A yes/no question about taking the online version of an entry, shown when it differs
		/// from the local one.
		/// </summary>
		public static string ChangedOnlineWantUseOnlineVersion { get; private set; } = "This entry has changed online. Do you want to use the online version?";
		public static string FileNotTransferredYet { get; private set; } = "File has not been transferred yet, please try again later.";
		public static string FlightMode { get; private set; } = "Flight mode";
		/// <summary>
		/// A hint that follows the FlightMode title.
		/// </summary>
		public static string FlightModeHint { get; private set; } = "You are in flight mode. Change it here.";
		public static string Register { get; private set; } = "Register";
		/// <summary>
		/// A full sentence for when no installed app can open a file's format.
		/// </summary>
		public static string NoAppFoundThatSupportsTheFormatOfThisFile { get; private set; } = "No app found that supports the format of this file.";
		/// <summary>
		/// The last text property; like all others it is read-only outside the class and keeps its
		/// initializer text until code inside Dic assigns it.
		/// </summary>
		public static string ActionExecuted { get; private set; } = "Aktion ausgeführt.";
	}
}
