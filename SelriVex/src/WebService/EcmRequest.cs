/*
 * Builds a SOAP 1.1 envelope for one web service operation and posts it over HTTP. The constructor
 * creates Envelope, Header and Body and places an operation element named after datStr in the
 * body. AddField and the static AddFieldTo then fill that element recursively from plain values,
 * lists and SOAPObject instances. Execute serializes the document with ToString and posts it, then
 * reads the reply in chunks while raising the static progress events. It wraps the reply or the
 * failure in an EcmServiceResponse instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using SelriVex.Tools.Logger;

namespace SelriVex.WebService
{
	/// <summary>
	/// Repräsentiert eine zu versendende Webservice-Anfrage.
	/// Erstellt die XML-Hülle und enhält wichtige Informationen des Kontextes (User, Session).
	/// </summary>
	public class EcmRequest
	{

		/// <summary>
		/// Shared by all requests; sender tells which request read count characters, and a count of
		/// 0 marks a failed or canceled exchange.
		/// </summary>
		public delegate void BytesReceivedDelegate(EcmRequest sender, int count);
		public static event BytesReceivedDelegate BytesReceived;
		private XmlDocument xmlDocument = new XmlDocument();
		/// <summary>
		/// The operation element that AddField appends to.
		/// </summary>
		private readonly XmlNode datNode;

		public EcmContext Context { get; }

		/// <summary>
		/// Operation name, also handed to every EcmServiceResponse built from the reply.
		/// </summary>
		private readonly string DatStr;

		public EcmRequest(EcmContext context, string datStr)
		{
			Context = context;
			DatStr = datStr;
			var envelope = xmlDocument.CreateElement("soapenv:Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
			xmlDocument.AppendChild(envelope);
			var header = xmlDocument.CreateElement("soapenv:Header", "http://schemas.xmlsoap.org/soap/envelope/");
			envelope.AppendChild(header);
			var body = xmlDocument.CreateElement("soapenv:Body", "http://schemas.xmlsoap.org/soap/envelope/");
			envelope.AppendChild(body);
			datNode = xmlDocument.CreateElement("dat:" + datStr, "http://www.elnevik.de");
			body.AppendChild(datNode);
		}

		/// <summary>
		/// Statische Methode zum hinzufügen eines Feldes.
		/// Der Feldinhalt ist im WebService-Format zu übergeben!
		/// </summary>
		public static void AddFieldTo(string fieldName, object content, XmlDocument document, XmlNode parent,
                                    bool required = false)
		{
			// A blank field name drops the value silently, even when required is set.
			if (string.IsNullOrWhiteSpace(fieldName)) return;
			if (content == null)
			{
				if (required)
				{
					throw new SyncException("Required request property \"" + fieldName + "\" empty.");
				}
				return;
			}


			Type type = content.GetType();
			//Four SOAP-List Types.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				foreach (object o in (IList)content)
				{
					AddFieldTo(fieldName, o, document, parent, false);
				}
				return;
			}

			//Je nach Typ die Subelemente listen bzw. Primitive hinzufügen.
			if (typeof(SOAPObject).IsAssignableFrom(content.GetType()))
			{
				XmlNode field = document.CreateElement(fieldName);
				parent.AppendChild(field);
				foreach (var prop in type.GetProperties())
				{
					var attrib = prop.GetCustomAttributes(typeof(WebServiceRequests.SOAP), true);
					if (attrib.Length > 0)
					{
						WebServiceRequests.SOAP soap = ((WebServiceRequests.SOAP)attrib[0]);
						try
						{
							AddFieldTo(soap.Name ?? prop.Name, prop.GetValue(content), document, field, false);
						}
						catch (Exception ex)
						{
							// A property whose value cannot be read is logged and skipped, so the
							// rest of the object is still written.
							Log.Error(LOG_CHANNEL.WEBSERVICE, "Could not get Value of SOAP-Property.", ex);
						}
					}
				}

			}
			else
			{
				XmlNode field = document.CreateElement(fieldName);
				// Any other value becomes a text element formatted by WebServiceTools.WSString.
				field.InnerText = WebServiceTools.WSString(content);
				parent.AppendChild(field);
			}

		}

		public void AddField(string fieldName, object content,bool required=false)
		{
			AddFieldTo(fieldName, content, xmlDocument, datNode,required);
		}

		private static int count = 0;
        public delegate void WaitForWsDelegate(EcmRequest sender);

        /// <summary>
        /// Raised just before each HTTP post, for any request.
        /// </summary>
        public static event WaitForWsDelegate WaitForResponse;

		/// <summary>
		/// Sendet den Request asynchron an den im Kontext definierten Webservice.
		/// </summary>
		public async Task<EcmServiceResponse> Execute(EcmContext context, int timeoutSeconds = 300, CancellationToken? token = null)
		{
			// Throws OfflineModeException before any network work when the configuration is
			// offline.
			if (!context.Config.ONLINEMODE) throw new OfflineModeException();
			return await Execute(context.Config.URL, timeoutSeconds, token);
		}


		/// <summary>
		/// Sendet den Request asynchron zur angegebenen Adresse.
		/// </summary>
		public async Task<EcmServiceResponse> Execute(string url, int timeoutSeconds = 300, CancellationToken? token = null)
		{
			// The timeout is given in seconds and converted to milliseconds, e.g. 300 gives
			// 300000; HttpClient.Timeout below uses the same limit.
			using (CancellationTokenSource cancellationToken = new CancellationTokenSource(timeoutSeconds * 1000)) {
				var ct = cancellationToken.Token;

				//Falls ein externer Token angegeben wurde, mergen
				if (token!= null) {
					// The linked token cancels on either the timeout or the caller's token.
					ct = CancellationTokenSource.CreateLinkedTokenSource(token.Value, cancellationToken.Token).Token;
				}

				// The endpoint path is appended unless the URL already ends with it, with a slash
				// added first when needed, e.g. host/app becomes host/app/ followed by that path.
				if (!url.EndsWith("prinozaWebRemoteAccess")) {
					if (!url.EndsWith("/")) {
						url = url + "/";
					}
					url = url + "prinozaWebRemoteAccess";
				}
				var clk = new Stopwatch();
				// Serialized once and used both as the body and as the response's requestString.
				string bodydata = ToString();


				clk.Start();
				count++;

				const string mediaType = "text/xml";

				string error_message = "";
				EcmServiceResponse response = null;
				var handler = new HttpClientHandler();
				if (this.Context != null && this.Context.Config.DisableSSLCheck) {
					handler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return true; };
				}
				using (var httpClient = new HttpClient(handler)) {
					httpClient.Timeout = new TimeSpan(0, 0, timeoutSeconds);
					using (HttpContent httpContent = new StringContent(bodydata, Encoding.UTF8, mediaType)) {
						// An empty SOAPAction header is sent with every request.
						httpContent.Headers.Add("SOAPAction", "");

						try {
							WaitForResponse?.Invoke(this);
							using (HttpResponseMessage hres = await httpClient.PostAsync(url, httpContent, ct)) {
								using (var stream = await hres.Content.ReadAsStreamAsync()) {
									using (StreamReader str = new StreamReader(stream)) {
										// Reads the reply in 128-character chunks on a pool
										// thread, raising BytesReceived for each chunk with its
										// character count.
										await Task.Run(() => {
											try {
												var sb = new StringBuilder();
												char[] buffer = new char[128];
												int c = str.Read(buffer, 0, 128);
												while (c > 0) {
													BytesReceived?.Invoke(this, c);
													sb.Append(new string(buffer, 0, c));
													c = str.Read(buffer, 0, 128);
												}
												// A response is built from whatever body arrived,
												// also for a non-success HTTP status.
												response = new EcmServiceResponse(this.Context, sb.ToString(), DatStr);

												if (!hres.IsSuccessStatusCode) {
													error_message = "HTTP Status Code " + hres.StatusCode;
												}
											} catch (Exception ex) {
												// A failure while reading becomes an error response
												// instead of an exception.
												response = new EcmServiceResponse(this.Context, ex);
												error_message = ex.Message;
											}
										});
									}
								}
							}
						} catch (TaskCanceledException) {
							BytesReceived?.Invoke(this, 0);
							// A cancellation counts as a timeout unless the caller's own token was
							// canceled, which yields SyncCanceledException instead.
							if(token == null || token.Value.IsCancellationRequested == false) {
								response = new EcmServiceResponse(Context, new SyncException("Connection timed out."));
							} else {
								response = new EcmServiceResponse(Context, new SyncCanceledException());

							}
							error_message = "Connection canceled.";
						} catch (Exception ex) {
							BytesReceived?.Invoke(this, 0);
							// Any other failure during the post is wrapped in the response rather
							// than thrown.
							response = new EcmServiceResponse(this.Context, ex);
							error_message = "Exception: " + ex.Message;
						}

						// Every path above assigns response, so the request text is attached on
						// success and on failure alike.
						response.requestString = bodydata;
					}
				}
				clk.Stop();
				if (string.IsNullOrEmpty(error_message) &&
					!string.IsNullOrEmpty(response.responseString) &&
					response.responseString.TrimStart().StartsWith("<soap")) {

				} else {
					if (string.IsNullOrEmpty(error_message))
						error_message = string.IsNullOrEmpty(response.responseString)
							? "Response is empty!"
							: "Response invalid: " + response.responseString;
				}

				return response;
			}
		}

		public override string ToString()
		{
			StringWriter textWriter = null;
			try
			{
				// Writes the whole envelope through an XmlWriter into a string, which is the exact
				// text Execute posts.
				textWriter = new StringWriter();
				using (var writer = XmlWriter.Create(textWriter))
				{
					xmlDocument.WriteTo(writer);
					writer.Flush();
					return textWriter.GetStringBuilder().ToString();
				}
			}
			finally
			{
				textWriter.Dispose();
			}
		}
	}
}
