using SelriVex.Context;
using SelriVex.Synchronisation;
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SelriVex.WebService
{
	/// <summary>
	/// Encapsules the response-SOAPXML of the Magellan-2 webservice.
	/// </summary>
	public class EcmServiceResponse
	{

		public XmlDocument xmlDocument = new XmlDocument();	// xml-representation of the response
		public XmlNamespaceManager namespaceManager;		// manager of namespace representing object

		public string faultcode = "";						// status message of webservice status (code)
		public string faultstring = "";						// status message of webservice status (text)

		public XmlNode bodyNode;							// SOAP-body
		public XmlNode dataNode;							// customatized XML-document of webservice

		private XmlReader reader;
		public Exception exception;
		public string requestString = "";
		public string responseString;

		private bool success;								// true, if no erros occured

		/// <summary>
		/// read access to success (true, if no errors occured)
		/// </summary>
		public bool successful
		{
			get { return success; }
		}

		/// <summary>
		/// ecm context of response
		/// </summary>
		public EcmContext Context { get; }

		/// <summary>
		/// initializes response that could be directly thrown as webservice exception 
		/// and won't prompt a more correct syncronisation exception. 
		/// </summary>
		/// <param name="serviceException"></param>
		public EcmServiceResponse(EcmContext context, Exception serviceException)
		{
			this.Context = context;
			this.faultcode = "Internal Exception";
			this.faultstring = serviceException.ToString();
			this.exception = serviceException;
			if (serviceException is System.Threading.Tasks.TaskCanceledException)
			{
				this.faultstring += " (Timeout)";
			}
		}

		/// <summary>
		/// Creates a new response container from a string.
		/// </summary>
		/// <param name="responseString">A valid utf-8 xml string.</param>
		/// <param name="datStr">Only needed if data node is requestested.</param>
		public EcmServiceResponse(EcmContext context, string _responseString, string datStr = null)
		{
			this.Context = context;
			this.responseString = _responseString;
			try
			{
				XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
				xmlReaderSettings.CheckCharacters = false;

				// The two character references are swapped on purpose by the code: "&#xD;" becomes
				// "\n" and "&#xA;" becomes "\r". NUL characters are removed before parsing.
				responseString = responseString.Replace("&#xD;", "\n");
				responseString = responseString.Replace("\0", "");
				responseString = responseString.Replace("&#xA;", "\r");

				// The string is re-encoded as UTF-32 bytes, and the reader detects that encoding
				// from the stream. CheckCharacters is off, so control characters that XML does not
				// allow still load.
				this.reader = XmlReader.Create(new MemoryStream(Encoding.UTF32.GetBytes(responseString)), xmlReaderSettings);
				xmlDocument.Load(reader);

				namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				namespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				namespaceManager.AddNamespace("ns2", "http://www.elnevik.de");

				// An HTML error page has no soap:Body, so it has to be detected before the body
				// check. Otherwise it would be reported as an "XML Exception" rather than a
				// "Server Error".
				if (ParseServerError())
					return;

				// The lookup uses the literal prefixed name "soap:Body". A reply that binds the
				// envelope namespace to a different prefix will not match.
				XmlNodeList bodyNodeList = xmlDocument.GetElementsByTagName("soap:Body");
				if (bodyNodeList.Count > 0)
				{
					bodyNode = bodyNodeList[0];
				}
				else
				{
					success = false;
					faultcode = "XML Exception";
					faultstring = "No soap:Body found in response.";
					return;
				}

				// A fault sets success to false and stops here. This applies even when a data node
				// was requested, so dataNode stays null.
				XmlNodeList faultList = xmlDocument.GetElementsByTagName("soap:Fault");
				if (faultList.Count > 0)
				{
					success = false;
					foreach (XmlNode faultNode in faultList[0].ChildNodes)
					{
						if (faultNode.Name.Contains("faultcode"))
						{
							faultcode = faultNode.InnerText;
						}
						else if (faultNode.Name.Contains("faultstring"))
						{
							faultstring = faultNode.InnerText;
						}
					}
					return;
				}

				// The data node is looked up as "ns2:" plus datStr plus "Response". For example,
				// datStr "Login" looks for "ns2:LoginResponse".
				if (datStr != null)
				{
					XmlNodeList datNodeList = xmlDocument.GetElementsByTagName("ns2:" + datStr + "Response");
					if (datNodeList.Count > 0)
					{
						dataNode = datNodeList[0];
					}
					else
					{
						success = false;
						faultcode = "XML Exception";
						faultstring = "Requestet data node not found in response.";
						return;
					}
				}

				success = true;
			}
			catch (Exception e)
			{
				success = false;
				faultcode = "XML Exception";
				exception = e;
				faultstring = "No valid response.";
				return;
			}
		}

		/// <summary>
		/// Checks if response is a http server error.
		/// (Raised by damaged tokens or session locks)
		/// </summary>
		/// <returns></returns>
		private bool ParseServerError()
		{
			XmlNode titleNode = xmlDocument.SelectSingleNode("/*[local-name()='html']/*[local-name()='head']/*[local-name()='title']");

			// Only a page title that starts with exactly three digits counts as a server error,
			// for example "503 Service Unavailable".
			if (!string.IsNullOrEmpty(titleNode?.InnerText) && Regex.Match(titleNode.InnerText, @"^[0-9]{3}\b").Success)
			{
				success = false;
				faultcode = "Server Error";
				faultstring = titleNode.InnerText.Replace("&#36;", "'");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Receives an xml natural elements value or null if not existing or not found.
		/// </summary>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public string GetField(string fieldName)
		{
			// Matches on the qualified tag name over the whole document, not only the data node,
			// and returns the first match.
			XmlNodeList nodeList = xmlDocument.GetElementsByTagName(fieldName);
			if (nodeList.Count > 0)
			{
				return nodeList[0].InnerText;
			}

			return null;
		}

		/// <summary>
		/// Queries run relative to dataNode when one was found. Otherwise they run against the
		/// whole document, with the "soap" and "ns2" prefixes available.
		/// </summary>
		public XmlNode SelectSingle(string select)
		{
			if (dataNode != null)
			{
				return dataNode.SelectSingleNode(select, namespaceManager);
			}
			else
			{
				return xmlDocument.SelectSingleNode(select, namespaceManager);
			}
		}

		public string SelectSingleText(string select)
		{
			return SelectSingle(select)?.InnerText;
		}

		public XmlNodeList Select(string select)
		{
			if (dataNode != null)
			{
				return dataNode.SelectNodes(select, namespaceManager);
			}
			else
			{
				return xmlDocument.SelectNodes(select, namespaceManager);
			}
		}

		/// <summary>
		/// The checks run in a fixed order. A SyncCanceledException is rethrown as it is, any other
		/// cancellation becomes a SyncCanceledException, and after that faultcode picks the
		/// exception type. Any unmatched fault becomes a WebServiceException.
		/// </summary>
		public void ThrowOnError()
		{
			if (exception is SyncCanceledException)
			{
				throw exception;
			}

			if (exception is OperationCanceledException)
			{
				throw new SyncCanceledException();
			}

			if (!this.successful)
			{
				if (this.faultcode == "soap:BadCredentials")
				{
					throw new BadCredentialsException(this);
				}

				if (this.faultcode == "soap:UserTemporaryLocked")
				{
					throw new UserTemporaryLockedException(this);
				}

				if (this.faultcode == "soap:InvalidToken")
				{
					// invalidate token if invalid will lead to relogin and refresh before next call.
					Context?.InvalidateToken();

					throw new InvalidTokenException(this);
				}

				if (this.faultcode == "XML Exception")
				{
					throw new InvalidResponseException(this);
				}

				throw new WebServiceException(this);
			}
		}

	}
}
