// Stand-in for the ECM server: SOAP 1.1 plumbing. Reads the client's request envelope and writes
// replies the way the client parses them (EcmServiceResponse): no XML declaration, the envelope
// prefix "soap", the payload in "ns2:<Op>Response", unqualified children, and faults as soap:Fault.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace EcmServerStub
{
	/// <summary>A fault answer. Code is the literal faultcode the client compares, e.g. "soap:InvalidToken".</summary>
	public sealed class SoapFault : Exception
	{
		public const string BadCredentials = "soap:BadCredentials";
		public const string UserTemporaryLocked = "soap:UserTemporaryLocked";
		public const string InvalidToken = "soap:InvalidToken";
		public const string FileNotFound = "soap:FileNotFound";
		public const string Client = "soap:Client";
		public const string Server = "soap:Server";

		public string Code { get; }

		public SoapFault(string code, string message) : base(message)
		{
			Code = code;
		}
	}

	/// <summary>One request: the operation (local name of the body's first element) and its fields.</summary>
	public sealed class SoapRequest
	{
		public string Op { get; }
		/// <summary>The operation element; its direct children are the request fields.</summary>
		public XElement Body { get; }

		private SoapRequest(string op, XElement body)
		{
			Op = op;
			Body = body;
		}

		/// <summary>Parses the request text. The client declares encoding="utf-16" but sends UTF-8, so the declaration is dropped.</summary>
		public static SoapRequest Parse(string text)
		{
			XDocument doc;
			try
			{
				doc = XDocument.Parse(Regex.Replace(text ?? "", @"^\s*<\?xml[^>]*\?>", ""));
			}
			catch (XmlException ex)
			{
				throw new SoapFault(SoapFault.Client, "Request is not XML: " + ex.Message);
			}
			var body = doc.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == "Body" && e.Name.NamespaceName == Soap.EnvelopeNs)
				?? throw new SoapFault(SoapFault.Client, "No SOAP Body in request.");
			var op = body.Elements().FirstOrDefault() ?? throw new SoapFault(SoapFault.Client, "Empty SOAP Body.");
			return new SoapRequest(op.Name.LocalName, op);
		}

		public string Text(string name) => Body.Text(name);
		public long Long(string name, long fallback = 0) => Body.Long(name, fallback);
		public bool Bool(string name) => Body.Bool(name);
		public XElement Element(string name) => Body.Child(name);
		/// <summary>A repeated long field (e.g. groupings, fieldIds).</summary>
		public List<long> Longs(string name) => Body.Children(name).Select(e => Xml.ToLong(e.Value)).ToList();

		/// <summary>A field that must be there; otherwise the fault the real server gives for bad requests.</summary>
		public string Required(string name)
		{
			string value = Text(name);
			if (string.IsNullOrEmpty(value)) throw new SoapFault(SoapFault.Client, $"{Op}: field '{name}' is missing.");
			return value;
		}
	}

	/// <summary>Writes reply and fault envelopes.</summary>
	public static class Soap
	{
		public const string EnvelopeNs = "http://schemas.xmlsoap.org/soap/envelope/";
		public const string DataNs = "http://www.elnevik.de";

		private static readonly XmlWriterSettings Settings = new XmlWriterSettings
		{
			OmitXmlDeclaration = true,
			Indent = false,
			// The client turns "&#xD;" into "\n" and "&#xA;" into "\r", so newlines go out raw.
			NewLineHandling = NewLineHandling.None,
		};

		/// <summary>&lt;soap:Envelope&gt;&lt;soap:Body&gt;&lt;ns2:{op}Response&gt;children&lt;/…&gt;</summary>
		public static string Reply(string op, IEnumerable<XElement> children)
		{
			var sb = new StringBuilder();
			using (var w = XmlWriter.Create(sb, Settings))
			{
				w.WriteStartElement("soap", "Envelope", EnvelopeNs);
				w.WriteStartElement("soap", "Body", EnvelopeNs);
				w.WriteStartElement("ns2", op + "Response", DataNs);
				foreach (var child in children.Where(c => c != null)) child.WriteTo(w);
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			}
			return sb.ToString();
		}

		public static string Fault(string code, string message)
		{
			var sb = new StringBuilder();
			using (var w = XmlWriter.Create(sb, Settings))
			{
				w.WriteStartElement("soap", "Envelope", EnvelopeNs);
				w.WriteStartElement("soap", "Body", EnvelopeNs);
				w.WriteStartElement("soap", "Fault", EnvelopeNs);
				w.WriteElementString("faultcode", code);
				w.WriteElementString("faultstring", message ?? "");
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			}
			return sb.ToString();
		}
	}

	/// <summary>Small helpers to read and write unqualified XML fields.</summary>
	public static class Xml
	{
		public static XElement Child(this XElement e, string name) => e?.Elements().FirstOrDefault(c => c.Name.LocalName == name);
		public static IEnumerable<XElement> Children(this XElement e, string name) => e?.Elements().Where(c => c.Name.LocalName == name) ?? Enumerable.Empty<XElement>();
		public static string Text(this XElement e, string name) => e.Child(name)?.Value;
		public static long Long(this XElement e, string name, long fallback = 0)
		{
			string s = e.Text(name);
			return string.IsNullOrWhiteSpace(s) ? fallback : ToLong(s);
		}
		public static bool Bool(this XElement e, string name) => ToBool(e.Text(name));

		public static long ToLong(string s)
		{
			if (long.TryParse(s?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) return n;
			throw new SoapFault(SoapFault.Client, $"'{s}' is not a number.");
		}

		public static bool ToBool(string s)
		{
			s = s?.Trim().ToLowerInvariant();
			return s == "true" || s == "1";
		}

		/// <summary>An element with a value in the web service format; null values give no element.</summary>
		public static XElement X(string name, object value)
		{
			if (value == null) return null;
			string text = value switch
			{
				bool b => b ? "true" : "false",
				DateTimeOffset d => d.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture),
				DateTime d => d.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture),
				IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
				_ => value.ToString(),
			};
			return new XElement(name, text);
		}

		/// <summary>An element holding other elements (nulls are skipped).</summary>
		public static XElement Node(string name, params XElement[] children) => new XElement(name, children.Where(c => c != null));
	}
}
