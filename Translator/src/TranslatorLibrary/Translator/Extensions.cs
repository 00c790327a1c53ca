/*
 * Turns exceptions and web service fault responses into user-facing messages from Dic, and fills
 * ##name## placeholders in strings with property values read by reflection from any object. The
 * exception and fault helpers are independent. Template builds a private TemplateEvaluator whose
 * Evaluate method is handed to Regex.Replace, so each placeholder match is resolved against that
 * evaluator's cached property list.
 */
using SelriVex.Context;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.WebService;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Translator;

namespace TranslatorLibrary.Translator
{
	public static class Extensions
	{
		/// <summary>
		/// Checks run top to bottom and the first matching type wins, so a subclass must be tested
		/// before any base class listed later. When debug is false, the internal-error text ends
		/// with an empty line instead of the exception message.
		/// </summary>
		public static string HRMessage(this Exception self, bool debug = false)
		{
			if (self is InvalidContextException) return Dic.ConnectionNotSetup;
			if (self is SelriVex.Storage.StorageException) return Dic.DatabaseError;
			if (self is SelriVex.Tools.Commands.MissingCryptoKeyException) return Dic.MissingCryptoKey;
			if (self is SelriVex.Tools.Commands.CommandParserException) return Dic.WrongFormat;
			if (self is ElneLin.DatabaseAccessException) return Dic.DatabaseAccessFailed;
			if (self is SelriVex.WebService.WebServiceException) return Dic.WebserviceError + " (" + self.Message + ")";
			if (self is BadCredentialsException) return Dic.InvalidAccessData;
			if (self is SyncCanceledException) return Dic.SynchronisationInterrupted;
			if (self is InvalidServerException) return Dic.ServerURLInvalid;
			if (self is InvalidTokenException) return Dic.ServerSessionExpired;
			if (self is CrutialSyncException) return Dic.SynchronisationCruitalException;
			if (self is ConnectionStateException) return Dic.NoInternetConnection;
			if (self is InvalidResponseException) return Dic.InvalidResponse;
			if (self is SyncException) return Dic.NotCriticalSyncError + " (" + self.Message + ")";
			if (self is SelriVex.Tools.Exceptions.DocumentNotFoundException) return Dic.DocumentNotFound;

			if (self is DaguException) return Dic.ErrorOccured + ":\n" + self.GetType().Name;
			return Dic.InternalError + ":\n" + (debug ? "Debug:\n" + self.Message : "");
		}

		public static string HRMessage(this EcmServiceResponse self)
		{
			// Null fault fields become empty strings so the Contains calls below cannot throw.
			string faultCode = self.faultcode ?? "";
			string faultString = self.faultstring ?? "";

			if (faultCode.Contains("UnknownIdentityError")) return Dic.GivenIdendityNotExist;
			if (faultCode.Contains("BadCredentials")) return Dic.LoginErrorCredentials;
			if (faultCode.Contains("FileNotFound")) return Dic.WSFileNotFound;
			// Only the fault string is lowercased before matching, so "No Such Host" also matches
			// here.
			if (faultCode.Contains("XML Exception") || faultString.ToLower().Contains("no such host")) return Dic.CheckServerUrl;

			return Dic.WebServiceFault + " (" + faultString.ToLower() + ")";
		}

		private class TemplateEvaluator
		{

			public TemplateEvaluator(object values)
			{
				Values = values;
				// Properties are read once per Template call and reused for every placeholder
				// match.
				Properties = Values.GetType().GetProperties();
			}

			public object Values { get; }
			private PropertyInfo[] Properties { get; }

			public string Evaluate(Match match)
			{
				// Removes the two '#' at each end; for "##title##" (length 9), Substring(2, 5)
				// gives "title".
				string propertyName = match.Value.Substring(2, match.Value.Length - 4);
				return TranslateValue(propertyName);
			}

			public string TranslateValue(string propertyName)
			{
				// Matching ignores case, so ##TITLE## and ##title## resolve to the same property.
				var m = Properties.FirstOrDefault((p) => p.Name.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase));

				// Unknown names and null property values both become an empty string, so unmatched
				// placeholders are removed rather than left in the text.
				if (m == null) return "";
				return (m.GetValue(Values) ?? "").ToString();
			}

		}

		public static string Template(this string self, object values)
		{
			// "####" also matches; its name is empty, so no property matches and it is replaced
			// with nothing.
			var regex = @"##[\w\.-]*##";
			var evaluator = new TemplateEvaluator(values);
			return Regex.Replace(self, regex, evaluator.Evaluate);
		}

		public static string DebugMessage(this EcmServiceResponse self)
		{
			// Null fault fields show up as empty text here, because string concatenation treats
			// null as empty.
			return self.HRMessage() + " (" + self.faultcode + ": " + self.faultstring + ")";
		}

	}
}
