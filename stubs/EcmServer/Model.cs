// Stand-in for the ECM server: the records it keeps in memory (users, tokens, devices, definitions,
// entries, files, uploads) and the logs that tests can inspect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcmServerStub
{
	/// <summary>A user who can log in. Info is the GetUserInfo reply without the server-side children.</summary>
	public sealed class ServerUser
	{
		public long Id { get; set; }
		public string Login { get; set; }
		public string Password { get; set; }
		/// <summary>Customer remoteIds the user may log in to; the first is the default tenant.</summary>
		public List<long> CustomerIds { get; } = new List<long>();
		public XElement Info { get; set; }
		/// <summary>Wrong passwords in a row since the last success or lock.</summary>
		public int FailedLogins { get; set; }
		public DateTime? LockedUntil { get; set; }
	}

	/// <summary>A customer (tenant) with its GetCustomerConfig reply and its global parameters.</summary>
	public sealed class ServerCustomer
	{
		public long RemoteId { get; set; }
		public string RefId { get; set; }
		public string Name { get; set; }
		public string FullName { get; set; }
		public XElement Config { get; set; }
		public XElement GlobalParams { get; set; }
	}

	/// <summary>An access token handed out by Login.</summary>
	public sealed class ServerToken
	{
		public string Token { get; set; }
		public ServerUser User { get; set; }
		public long CustomerId { get; set; }
		public DateTimeOffset ValidTo { get; set; }
	}

	/// <summary>A device registered by GetNewDeviceId, keyed by its uuid.</summary>
	public sealed class ServerDevice
	{
		public string Uuid { get; set; }
		public string Login { get; set; }
		public string DeviceType { get; set; }
		public string Platform { get; set; }
		public string DeviceIdentifier { get; set; }
		public string FormatType { get; set; }
		public string PushToken { get; set; }
		/// <summary>Per definition remoteId: the last synctime delivered by GetClientData.</summary>
		public Dictionary<long, DateTime> LastSync { get; } = new Dictionary<long, DateTime>();
		/// <summary>State.DefinitionsRevision / MasksRevision at the device's last download (-1: never).</summary>
		public int DefinitionsRevision { get; set; } = -1;
		public int MasksRevision { get; set; } = -1;
	}

	/// <summary>A field of an index definition (the parts the server needs to compute with).</summary>
	public sealed class ServerField
	{
		public long RemoteId { get; set; }
		public string Name { get; set; }
		/// <summary>STRING, INTEGER, DOUBLE, CURRENCY, DATE, TIME, DATETIME, BOOLEAN, TEXT, FULLTEXT, AUTOINCREMENT.</summary>
		public string Type { get; set; }
		/// <summary>Remote id of the field this one looks up (0: none).</summary>
		public long LookupFieldId { get; set; }
		public long DefinitionId { get; set; }
	}

	/// <summary>An index definition; Xml is its GetIndexDefinitions reply element.</summary>
	public sealed class ServerDefinition
	{
		public long RemoteId { get; set; }
		public string Name { get; set; }
		public List<ServerField> Fields { get; } = new List<ServerField>();
		public XElement Xml { get; set; }

		public ServerField Field(long remoteId) => Fields.FirstOrDefault(f => f.RemoteId == remoteId);
		public ServerField Field(string name) => Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>A file of an entry. Parts are PartSize bytes each (1..PartCount); PartSize 0 means one part.</summary>
	public sealed class ServerFile
	{
		public string FileId { get; set; }
		public string Name { get; set; }
		public string TransferType { get; set; } = "PLAIN";
		public int PartSize { get; set; }
		public byte[] Data { get; set; } = new byte[0];
		public DateTime Modified { get; set; }

		public int PartCount => PartSize > 0 ? Math.Max(1, (Data.Length + PartSize - 1) / PartSize) : 1;

		public ServerFile Clone() => (ServerFile)MemberwiseClone();
	}

	/// <summary>An entry (data element) of a definition. Values are keyed by field remoteId, in the web service format.</summary>
	public sealed class ServerElement
	{
		public long DefinitionId { get; set; }
		public string ElementId { get; set; }
		public bool Deleted { get; set; }
		public bool ReadOnly { get; set; }
		public Dictionary<long, string> Values { get; } = new Dictionary<long, string>();
		public List<ServerFile> Files { get; } = new List<ServerFile>();
		/// <summary>Last change; unique over the server, so it serves as the GetClientData cursor.</summary>
		public DateTime Modified { get; set; }
		public int Revision { get; set; }

		public string Value(long fieldId) => Values.TryGetValue(fieldId, out var v) ? v : null;

		/// <summary>A copy that later changes on the server do not touch.</summary>
		public ServerElement Clone()
		{
			var copy = new ServerElement { DefinitionId = DefinitionId, ElementId = ElementId, Deleted = Deleted, ReadOnly = ReadOnly, Modified = Modified, Revision = Revision };
			foreach (var pair in Values) copy.Values[pair.Key] = pair.Value;
			copy.Files.AddRange(Files.Select(f => f.Clone()));
			return copy;
		}
	}

	/// <summary>An element action; Xml is what entries carry, the rest is the server side of SETVALUE.</summary>
	public sealed class ServerAction
	{
		public long RemoteId { get; set; }
		public long DefinitionId { get; set; }
		public string Type { get; set; }
		public bool RequiresComment { get; set; }
		public long TargetFieldId { get; set; }
		public string Value { get; set; }
		public XElement Xml { get; set; }
	}

	/// <summary>A file received by UploadClientFile; ElementId is set once a commit references it.</summary>
	public sealed class ServerUpload
	{
		public string FileId { get; set; }
		public string Name { get; set; }
		public byte[] Data { get; set; }
		public string Md5 { get; set; }
		public DateTime Received { get; set; }
		public string ElementId { get; set; }
	}

	/// <summary>One CommitClientData as received (values by field remoteId as sent).</summary>
	public sealed class CommitRecord
	{
		public long DefinitionId { get; set; }
		public string ElementId { get; set; }
		public bool Created { get; set; }
		public bool Deleted { get; set; }
		public Dictionary<long, string> Values { get; } = new Dictionary<long, string>();
		public List<string> FileIds { get; } = new List<string>();
		public DateTime Time { get; set; }
	}

	/// <summary>One ExecuteClientAction.</summary>
	public sealed class ActionRecord
	{
		public long ActionId { get; set; }
		public string ElementId { get; set; }
		public string Comment { get; set; }
		public DateTime Time { get; set; }
	}

	/// <summary>One request as received: its op and whether the answer was a fault (and which).</summary>
	public sealed class RequestRecord
	{
		public string Op { get; set; }
		public string FaultCode { get; set; }
		public DateTime Time { get; set; }
	}
}
