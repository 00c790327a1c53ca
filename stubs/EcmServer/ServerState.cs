// Stand-in for the ECM server: its whole state, loaded from the data folder and kept in memory
// (nothing is written back). Requests and the test methods below lock SyncRoot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace EcmServerStub
{
	public sealed class ServerState
	{
		/// <summary>Every request and every method here holds this lock while it reads or changes the state.</summary>
		public object SyncRoot { get; } = new object();

		public string ServerVersion { get; set; } = "3.5.0";
		public int TokenLifetimeSeconds { get; set; } = 3600;
		public int MaxFailedLogins { get; set; } = 3;
		public int LockMinutes { get; set; } = 5;

		public List<ServerCustomer> Customers { get; } = new List<ServerCustomer>();
		public List<ServerUser> Users { get; } = new List<ServerUser>();
		public List<ServerToken> Tokens { get; } = new List<ServerToken>();
		public List<ServerDevice> Devices { get; } = new List<ServerDevice>();
		public List<ServerDefinition> Definitions { get; } = new List<ServerDefinition>();
		/// <summary>GetClientMasks reply elements (ecmClientMasks).</summary>
		public List<XElement> Masks { get; } = new List<XElement>();
		/// <summary>GetGlobalFilters reply elements (ecmGlobalClientFilters).</summary>
		public List<XElement> GlobalFilters { get; } = new List<XElement>();
		public List<ServerAction> Actions { get; } = new List<ServerAction>();
		public List<ServerElement> Elements { get; } = new List<ServerElement>();
		public List<ServerUpload> Uploads { get; } = new List<ServerUpload>();
		public List<CommitRecord> Commits { get; } = new List<CommitRecord>();
		public List<ActionRecord> ExecutedActions { get; } = new List<ActionRecord>();
		public List<RequestRecord> Requests { get; } = new List<RequestRecord>();

		/// <summary>Raised by ChangeDefinitions / ChangeMasks; a device that downloaded an older revision sees definitionChanges / maskChanges.</summary>
		public int DefinitionsRevision { get; private set; }
		public int MasksRevision { get; private set; }

		private DateTime lastTime;
		private long nextElementNumber = 1;
		private long nextFileNumber = 1;

		#region loading

		/// <summary>Loads the data folder: server.xml, customers.xml, users.xml, definitions.xml, masks.xml,
		/// globalfilters.xml, actions.xml, elements.xml (each optional, root element ignored).</summary>
		public static ServerState Load(string folder)
		{
			if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("ECM stand-in data folder not found: " + folder);
			var s = new ServerState();
			s.lastTime = Truncate(DateTime.Now).AddMinutes(-1);

			var server = Root(folder, "server.xml");
			if (server != null)
			{
				s.ServerVersion = server.Text("serverVersion") ?? s.ServerVersion;
				s.TokenLifetimeSeconds = (int)server.Long("tokenLifetime", s.TokenLifetimeSeconds);
				s.MaxFailedLogins = (int)server.Long("maxFailedLogins", s.MaxFailedLogins);
				s.LockMinutes = (int)server.Long("lockMinutes", s.LockMinutes);
			}

			foreach (var x in Items(folder, "customers.xml", "customers"))
			{
				s.Customers.Add(new ServerCustomer
				{
					RemoteId = x.Long("remoteId"),
					RefId = x.Text("refId"),
					Name = x.Text("name"),
					FullName = x.Text("fullName"),
					Config = x.Child("ecmCustomerConfig") ?? new XElement("ecmCustomerConfig"),
					GlobalParams = x.Child("globalParams"),
				});
			}

			foreach (var x in Items(folder, "users.xml", "ecmUserInfo"))
			{
				var user = new ServerUser { Id = x.Long("id"), Login = x.Text("login"), Password = x.Text("password") ?? "" };
				user.CustomerIds.AddRange(x.Children("customer").Select(c => Xml.ToLong(c.Value)));
				if (user.CustomerIds.Count == 0 && s.Customers.Count > 0) user.CustomerIds.Add(s.Customers[0].RemoteId);
				var info = new XElement(x);
				info.Elements().Where(e => e.Name.LocalName is "login" or "password" or "customer").Remove();
				user.Info = info;
				s.Users.Add(user);
			}

			foreach (var x in Items(folder, "definitions.xml", "ecmIndexDefinitions"))
			{
				var def = new ServerDefinition { RemoteId = x.Long("remoteId"), Name = x.Text("name"), Xml = x };
				foreach (var f in x.Children("fields"))
				{
					def.Fields.Add(new ServerField
					{
						RemoteId = f.Long("remoteId"),
						Name = f.Text("name"),
						Type = (f.Text("type") ?? "STRING").ToUpperInvariant(),
						LookupFieldId = f.Long("lookupFieldId"),
						DefinitionId = def.RemoteId,
					});
				}
				s.Definitions.Add(def);
			}

			s.Masks.AddRange(Items(folder, "masks.xml", "ecmClientMasks"));
			s.GlobalFilters.AddRange(Items(folder, "globalfilters.xml", "ecmGlobalClientFilters"));

			foreach (var x in Items(folder, "actions.xml", "actions"))
			{
				var xml = new XElement(x);
				xml.Elements().Where(e => e.Name.LocalName is "definitionId" or "targetFieldId" or "value").Remove();
				s.Actions.Add(new ServerAction
				{
					RemoteId = x.Long("remoteId"),
					DefinitionId = x.Long("definitionId"),
					Type = (x.Text("type") ?? "").ToUpperInvariant(),
					RequiresComment = x.Bool("requiresComment"),
					TargetFieldId = x.Long("targetFieldId"),
					Value = x.Text("value") ?? "",
					Xml = xml,
				});
			}

			foreach (var x in Items(folder, "elements.xml", "elements"))
			{
				var el = new ServerElement
				{
					DefinitionId = x.Long("definitionId"),
					ElementId = x.Text("elementId"),
					Deleted = x.Bool("deleted"),
					ReadOnly = x.Bool("readonly"),
					Modified = s.NextTime(),
					Revision = 1,
				};
				if (s.Definition(el.DefinitionId) == null) throw new InvalidDataException($"elements.xml: entry {el.ElementId} names unknown definition {el.DefinitionId}.");
				foreach (var v in x.Children("values")) el.Values[v.Long("ecmFieldId")] = v.Text("value") ?? "";
				foreach (var f in x.Children("files"))
				{
					byte[] data = f.Text("path") != null ? File.ReadAllBytes(Path.Combine(folder, f.Text("path")))
						: Convert.FromBase64String(f.Text("data") ?? "");
					el.Files.Add(new ServerFile
					{
						FileId = f.Text("id"),
						Name = f.Text("name"),
						TransferType = f.Text("transferType") ?? "PLAIN",
						PartSize = (int)f.Long("partSize"),
						Data = data,
						Modified = el.Modified,
					});
				}
				s.Elements.Add(el);
			}

			// new entries get ids from 5001 on (or above the highest numeric id shipped)
			s.nextElementNumber = 1 + Math.Max(5000, s.Elements.Select(e => long.TryParse(e.ElementId, out long n) ? n : 0).DefaultIfEmpty(0).Max());
			s.nextFileNumber = 1 + s.Elements.SelectMany(e => e.Files).Select(f => long.TryParse(f.FileId.TrimStart('F'), out long n) ? n : 0).DefaultIfEmpty(0).Max();
			return s;
		}

		private static XElement Root(string folder, string file)
		{
			string path = Path.Combine(folder, file);
			return File.Exists(path) ? XDocument.Load(path).Root : null;
		}

		private static IEnumerable<XElement> Items(string folder, string file, string name)
		{
			return Root(folder, file)?.Children(name).ToList() ?? new List<XElement>();
		}

		#endregion

		#region helpers for the operations (call with SyncRoot held)

		/// <summary>A change time later than every earlier one (millisecond steps), so times order all changes.</summary>
		internal DateTime NextTime()
		{
			var now = Truncate(DateTime.Now);
			lastTime = now > lastTime ? now : lastTime.AddMilliseconds(1);
			return lastTime;
		}

		internal DateTime LastTime => lastTime;

		internal string NewElementId() => (nextElementNumber++).ToString(CultureInfo.InvariantCulture);
		internal string NewFileId() => "F" + (nextFileNumber++).ToString(CultureInfo.InvariantCulture);

		private static DateTime Truncate(DateTime t) => new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerMillisecond, t.Kind);

		public ServerDefinition Definition(long remoteId) => Definitions.FirstOrDefault(d => d.RemoteId == remoteId);

		public ServerField Field(long remoteId) => Definitions.SelectMany(d => d.Fields).FirstOrDefault(f => f.RemoteId == remoteId);

		/// <summary>Next value of an AUTOINCREMENT field: one above the highest value of the definition's entries.</summary>
		internal long NextAutoIncrement(ServerField field)
		{
			return 1 + Elements.Where(e => e.DefinitionId == field.DefinitionId)
				.Select(e => long.TryParse(e.Value(field.RemoteId), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? n : 0)
				.DefaultIfEmpty(0).Max();
		}

		internal ServerElement Live(string elementId) => Elements.FirstOrDefault(e => e.ElementId == elementId);

		#endregion

		#region methods for tests (each takes the lock)

		/// <summary>A copy of one entry (deleted ones included), or null.</summary>
		public ServerElement FindElement(string elementId)
		{
			lock (SyncRoot) return Live(elementId)?.Clone();
		}

		/// <summary>Copies of the entries of a definition that are not deleted.</summary>
		public List<ServerElement> ElementsOf(long definitionId)
		{
			lock (SyncRoot) return Elements.Where(e => e.DefinitionId == definitionId && !e.Deleted).Select(e => e.Clone()).ToList();
		}

		/// <summary>Current value of a field (remoteId) of an entry, or null.</summary>
		public string GetValue(string elementId, long fieldId)
		{
			lock (SyncRoot) return Live(elementId)?.Value(fieldId);
		}

		/// <summary>Changes a value on the server, as another user would: the entry counts as changed for the next sync.</summary>
		public void SetValue(string elementId, long fieldId, string value)
		{
			lock (SyncRoot)
			{
				var el = Live(elementId) ?? throw new ArgumentException("No entry " + elementId);
				el.Values[fieldId] = value;
				el.Modified = NextTime();
				el.Revision++;
			}
		}

		/// <summary>SetValue by field name (of the entry's definition).</summary>
		public void SetValue(string elementId, string fieldName, string value)
		{
			long fieldId;
			lock (SyncRoot)
			{
				var el = Live(elementId) ?? throw new ArgumentException("No entry " + elementId);
				fieldId = (Definition(el.DefinitionId).Field(fieldName) ?? throw new ArgumentException("No field " + fieldName)).RemoteId;
			}
			SetValue(elementId, fieldId, value);
		}

		/// <summary>Creates an entry on the server (AUTOINCREMENT fields are assigned) and returns its elementId.</summary>
		public string AddElement(long definitionId, IDictionary<long, string> values)
		{
			lock (SyncRoot)
			{
				var def = Definition(definitionId) ?? throw new ArgumentException("No definition " + definitionId);
				var el = new ServerElement { DefinitionId = definitionId, ElementId = NewElementId(), Revision = 1 };
				foreach (var pair in values) el.Values[pair.Key] = pair.Value;
				foreach (var f in def.Fields.Where(f => f.Type == "AUTOINCREMENT"))
					el.Values[f.RemoteId] = NextAutoIncrement(f).ToString(CultureInfo.InvariantCulture);
				el.Modified = NextTime();
				Elements.Add(el);
				return el.ElementId;
			}
		}

		/// <summary>Deletes an entry; the next sync delivers it with deleted=true.</summary>
		public void DeleteElement(string elementId)
		{
			lock (SyncRoot)
			{
				var el = Live(elementId) ?? throw new ArgumentException("No entry " + elementId);
				el.Deleted = true;
				el.Modified = NextTime();
				el.Revision++;
			}
		}

		/// <summary>Lets every token expire: the next request with one gets soap:InvalidToken.</summary>
		public void ExpireTokens()
		{
			lock (SyncRoot) foreach (var t in Tokens) t.ValidTo = DateTimeOffset.Now.AddSeconds(-1);
		}

		/// <summary>Marks the definitions as changed (definitionChanges in Login) for every device.</summary>
		public void ChangeDefinitions()
		{
			lock (SyncRoot) DefinitionsRevision++;
		}

		/// <summary>Marks the masks as changed (maskChanges in Login) for every device.</summary>
		public void ChangeMasks()
		{
			lock (SyncRoot) MasksRevision++;
		}

		/// <summary>Clears failed logins and the lock of a user.</summary>
		public void UnlockUser(string login)
		{
			lock (SyncRoot)
			{
				var user = Users.First(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
				user.FailedLogins = 0;
				user.LockedUntil = null;
			}
		}

		public List<ServerUpload> UploadsSnapshot() { lock (SyncRoot) return Uploads.ToList(); }
		public List<CommitRecord> CommitsSnapshot() { lock (SyncRoot) return Commits.ToList(); }
		public List<ActionRecord> ExecutedActionsSnapshot() { lock (SyncRoot) return ExecutedActions.ToList(); }
		public List<RequestRecord> RequestsSnapshot() { lock (SyncRoot) return Requests.ToList(); }
		public List<ServerDevice> DevicesSnapshot() { lock (SyncRoot) return Devices.ToList(); }

		#endregion
	}
}
