// Stand-in for the ECM server: the operations the client sends, each computed from the
// ServerState.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using static EcmServerStub.Xml;

namespace EcmServerStub
{
	internal sealed class Operations
	{
		private const string CursorFormat = "yyyy-MM-dd'T'HH:mm:ss.fff";

		private readonly ServerState state;

		public Operations(ServerState state)
		{
			this.state = state;
		}

		/// <summary>Answers one request text; isFault tells the caller to send HTTP 500.</summary>
		public string Execute(string requestText, out bool isFault, out string op)
		{
			op = null;
			try
			{
				var request = SoapRequest.Parse(requestText);
				op = request.Op;
				List<XElement> reply;
				lock (state.SyncRoot)
				{
					try
					{
						reply = Dispatch(request).ToList();
						Record(op, null);
					}
					catch (SoapFault f)
					{
						Record(op, f.Code);
						throw;
					}
				}
				isFault = false;
				return Soap.Reply(request.Op, reply);
			}
			catch (SoapFault f)
			{
				isFault = true;
				return Soap.Fault(f.Code, f.Message);
			}
			catch (Exception ex)
			{
				isFault = true;
				lock (state.SyncRoot) Record(op, SoapFault.Server);
				return Soap.Fault(SoapFault.Server, ex.GetType().Name + ": " + ex.Message);
			}
		}

		private void Record(string op, string faultCode)
		{
			state.Requests.Add(new RequestRecord { Op = op, FaultCode = faultCode, Time = DateTime.Now });
		}

		private IEnumerable<XElement> Dispatch(SoapRequest r)
		{
			switch (r.Op)
			{
				case "Login": return Login(r);
				case "GetNewDeviceId": return GetNewDeviceId(r);
				case "GetUserInfo": return GetUserInfo(r);
				case "GetCustomerConfig": return GetCustomerConfig(r);
				case "UpdateDeviceFormatType": return UpdateDeviceFormatType(r);
				case "UpdatePushToken": return UpdatePushToken(r);
				case "DeleteDevice": return DeleteDevice(r);
				case "GetGlobalFilters": return GetGlobalFilters(r);
				case "GetIndexDefinitions": return GetIndexDefinitions(r);
				case "GetClientMasks": return GetClientMasks(r);
				case "GetClientData": return GetClientData(r);
				case "HasDataChanges": return HasDataChanges(r);
				case "GetClientDocument": return GetClientDocument(r);
				case "GetClientFiles": return GetClientFiles(r);
				case "GetFileData": return GetFileData(r);
				case "UploadClientFile": return UploadClientFile(r);
				case "CommitClientData": return CommitClientData(r);
				case "ExecuteClientAction": return ExecuteClientAction(r);
				case "GetDocumentCount": return GetDocumentCount(r);
				case "FindClientDocuments": return FindClientDocuments(r);
				default: throw new SoapFault(SoapFault.Client, "Unknown operation '" + r.Op + "'.");
			}
		}

		private static readonly XElement[] Empty = new XElement[0];

		#region session

		/// <summary>Login: login, password, tenant (optional), uuid (optional), dataChanges (bool).</summary>
		private IEnumerable<XElement> Login(SoapRequest r)
		{
			string login = r.Text("login") ?? "";
			var user = state.Users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
			if (user == null) throw new SoapFault(SoapFault.BadCredentials, "Wrong login or password.");
			var now = DateTime.Now;
			if (user.LockedUntil > now)
				throw new SoapFault(SoapFault.UserTemporaryLocked, $"User '{user.Login}' is locked until {user.LockedUntil:HH:mm:ss} after {state.MaxFailedLogins} failed logins.");
			if (user.Password != (r.Text("password") ?? ""))
			{
				user.FailedLogins++;
				if (user.FailedLogins >= state.MaxFailedLogins)
				{
					user.FailedLogins = 0;
					user.LockedUntil = now.AddMinutes(state.LockMinutes);
					throw new SoapFault(SoapFault.UserTemporaryLocked, $"User '{user.Login}' is locked for {state.LockMinutes} minutes after {state.MaxFailedLogins} failed logins.");
				}
				throw new SoapFault(SoapFault.BadCredentials, "Wrong login or password.");
			}
			long tenant = r.Long("tenant", -1);
			if (tenant > 0 && !user.CustomerIds.Contains(tenant))
				throw new SoapFault(SoapFault.BadCredentials, $"User '{user.Login}' has no access to tenant {tenant}.");
			user.FailedLogins = 0;
			user.LockedUntil = null;

			var token = new ServerToken
			{
				Token = Guid.NewGuid().ToString("N"),
				User = user,
				CustomerId = tenant > 0 ? tenant : user.CustomerIds.FirstOrDefault(),
				ValidTo = DateTimeOffset.Now.AddSeconds(state.TokenLifetimeSeconds),
			};
			state.Tokens.RemoveAll(t => t.ValidTo < DateTimeOffset.Now);
			state.Tokens.Add(token);

			var device = FindDevice(r.Text("uuid"));
			var reply = Node("ecmAccessToken",
				X("token", token.Token),
				X("validTo", token.ValidTo),
				X("lifetime", state.TokenLifetimeSeconds),
				X("maskChanges", device == null || device.MasksRevision != state.MasksRevision),
				X("definitionChanges", device == null || device.DefinitionsRevision != state.DefinitionsRevision),
				X("serverVersion", state.ServerVersion),
				X("deviceFormatType", device?.FormatType));
			foreach (var c in state.Customers.Where(c => user.CustomerIds.Contains(c.RemoteId)))
				reply.Add(Node("customers", X("remoteId", c.RemoteId), X("refId", c.RefId), X("name", c.Name), X("fullName", c.FullName)));
			reply.Add(X("currentCustomer", token.CustomerId));
			if (r.Bool("dataChanges"))
			{
				// definitions with entries changed since the device last fetched them (all, for an unknown device)
				foreach (var def in state.Definitions)
				{
					DateTime? since = device != null && device.LastSync.TryGetValue(def.RemoteId, out var t) ? t : (DateTime?)null;
					if (HasChanges(def.RemoteId, since)) reply.Add(X("dataChanges", def.RemoteId));
				}
			}
			return new[] { reply };
		}

		/// <summary>The token of the request; unknown or expired gives soap:InvalidToken.</summary>
		private ServerToken Auth(SoapRequest r)
		{
			string value = r.Text("token");
			var token = state.Tokens.FirstOrDefault(t => t.Token == value);
			if (string.IsNullOrEmpty(value) || token == null)
				throw new SoapFault(SoapFault.InvalidToken, "Invalid or missing token.");
			if (token.ValidTo <= DateTimeOffset.Now)
				throw new SoapFault(SoapFault.InvalidToken, "Token expired at " + token.ValidTo.ToString("s", CultureInfo.InvariantCulture) + ".");
			return token;
		}

		private ServerDevice FindDevice(string uuid)
		{
			return string.IsNullOrEmpty(uuid) ? null : state.Devices.FirstOrDefault(d => d.Uuid == uuid);
		}

		/// <summary>The device of the request's uuid, for the ops that change a device.</summary>
		private ServerDevice RequireDevice(SoapRequest r)
		{
			string uuid = r.Text("uuid");
			if (string.IsNullOrEmpty(uuid)) throw new SoapFault(SoapFault.Client, r.Op + ": no device id (uuid).");
			return FindDevice(uuid) ?? throw new SoapFault(SoapFault.Server, $"Unknown device '{uuid}'.");
		}

		/// <summary>GetNewDeviceId: token, deviceType, platform, deviceIdentifier, formatType.</summary>
		private IEnumerable<XElement> GetNewDeviceId(SoapRequest r)
		{
			var token = Auth(r);
			var device = new ServerDevice
			{
				Uuid = Guid.NewGuid().ToString(),
				Login = token.User.Login,
				DeviceType = r.Text("deviceType"),
				Platform = r.Text("platform"),
				DeviceIdentifier = r.Text("deviceIdentifier"),
				FormatType = r.Text("formatType"),
			};
			state.Devices.Add(device);
			return new[] { Node("ecmDeviceId", X("uuid", device.Uuid)) };
		}

		/// <summary>UpdateDeviceFormatType: token, uuid, formatType.</summary>
		private IEnumerable<XElement> UpdateDeviceFormatType(SoapRequest r)
		{
			Auth(r);
			var device = RequireDevice(r);
			device.FormatType = r.Required("formatType");
			return Empty;
		}

		/// <summary>UpdatePushToken: token, uuid, pushToken, platform.</summary>
		private IEnumerable<XElement> UpdatePushToken(SoapRequest r)
		{
			Auth(r);
			var device = RequireDevice(r);
			device.PushToken = r.Required("pushToken");
			device.Platform = r.Text("platform") ?? device.Platform;
			return Empty;
		}

		/// <summary>DeleteDevice: token, uuid.</summary>
		private IEnumerable<XElement> DeleteDevice(SoapRequest r)
		{
			Auth(r);
			state.Devices.Remove(RequireDevice(r));
			return Empty;
		}

		/// <summary>GetUserInfo: token (uuid ignored).</summary>
		private IEnumerable<XElement> GetUserInfo(SoapRequest r)
		{
			var token = Auth(r);
			var info = new XElement(token.User.Info);
			var customer = state.Customers.FirstOrDefault(c => c.RemoteId == token.CustomerId);
			if (customer?.GlobalParams != null) info.Add(new XElement(customer.GlobalParams));
			return new[] { info };
		}

		/// <summary>GetCustomerConfig: token; the config of the token's customer.</summary>
		private IEnumerable<XElement> GetCustomerConfig(SoapRequest r)
		{
			var token = Auth(r);
			var customer = state.Customers.FirstOrDefault(c => c.RemoteId == token.CustomerId)
				?? throw new SoapFault(SoapFault.Server, "No customer " + token.CustomerId + ".");
			return new[] { new XElement(customer.Config) };
		}

		#endregion

		#region definitions, masks, filters

		private IEnumerable<XElement> GetGlobalFilters(SoapRequest r)
		{
			Auth(r);
			return state.GlobalFilters.Select(x => new XElement(x));
		}

		/// <summary>GetIndexDefinitions: token, uuid; ecmIndexDefinitions* with their fields.</summary>
		private IEnumerable<XElement> GetIndexDefinitions(SoapRequest r)
		{
			Auth(r);
			var device = FindDevice(r.Text("uuid"));
			if (device != null) device.DefinitionsRevision = state.DefinitionsRevision;
			return state.Definitions.Select(d => new XElement(d.Xml));
		}

		/// <summary>GetClientMasks: token, uuid; ecmClientMasks* (dashboard items inside as dashboardItems),
		/// then the same dashboard items once more as ecmClientMaskDashboardItems*, each with the maskId it belongs to.</summary>
		private IEnumerable<XElement> GetClientMasks(SoapRequest r)
		{
			Auth(r);
			var device = FindDevice(r.Text("uuid"));
			if (device != null) device.MasksRevision = state.MasksRevision;
			var reply = state.Masks.Select(m => new XElement(m)).ToList();
			foreach (var mask in state.Masks)
			{
				foreach (var item in mask.Children("dashboardItems"))
				{
					var copy = new XElement(item) { Name = "ecmClientMaskDashboardItems" };
					copy.Add(X("maskId", mask.Long("remoteId")));
					reply.Add(copy);
				}
			}
			return reply;
		}

		#endregion

		#region data

		private ServerDefinition RequireDefinition(SoapRequest r)
		{
			long id = r.Long("definitionId", -1);
			return state.Definition(id) ?? throw new SoapFault(SoapFault.Server, $"Unknown index definition {id}.");
		}

		/// <summary>The entry of the definition (not deleted), or null.</summary>
		private ServerElement FindElement(ServerDefinition def, string elementId)
		{
			return state.Elements.FirstOrDefault(e => e.DefinitionId == def.RemoteId && e.ElementId == elementId && !e.Deleted);
		}

		private static DateTime? ParseCursor(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			if (Filters.TryDate(text, out DateTime t)) return t;
			throw new SoapFault(SoapFault.Client, "lastSync '" + text + "' is not a date.");
		}

		private bool HasChanges(long definitionId, DateTime? since)
		{
			return state.Elements.Any(e => e.DefinitionId == definitionId && (since == null ? !e.Deleted : e.Modified > since));
		}

		/// <summary>GetClientData: token, uuid, definitionId, lastSync (cursor, optional), maxElements.
		/// Delivers the entries changed after the cursor, oldest change first; synctime is the new cursor.</summary>
		private IEnumerable<XElement> GetClientData(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			DateTime? cursor = ParseCursor(r.Text("lastSync"));
			int max = (int)r.Long("maxElements", 100);
			if (max <= 0) max = 100;

			// a first sync (no cursor) needs no deletions
			var changed = state.Elements
				.Where(e => e.DefinitionId == def.RemoteId && (cursor == null ? !e.Deleted : e.Modified > cursor))
				.OrderBy(e => e.Modified).ToList();
			var page = changed.Take(max).ToList();
			DateTime synctime = page.Count > 0 ? page[page.Count - 1].Modified : cursor ?? state.LastTime;

			var device = FindDevice(r.Text("uuid"));
			if (device != null) device.LastSync[def.RemoteId] = synctime;

			var data = Node("ecmClientData",
				X("synctime", synctime.ToString(CursorFormat, CultureInfo.InvariantCulture)),
				X("elementsLeft", changed.Count - page.Count));
			foreach (var el in page) data.Add(ElementXml("elements", def, el, cursor));
			return new[] { data };
		}

		/// <summary>HasDataChanges: token, uuid, definitionId, lastSync.</summary>
		private IEnumerable<XElement> HasDataChanges(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			return new[] { X("dataChanges", HasChanges(def.RemoteId, ParseCursor(r.Text("lastSync")))) };
		}

		/// <summary>GetClientDocument: token, uuid, definitionId, elementId; an empty reply when there is no such entry.</summary>
		private IEnumerable<XElement> GetClientDocument(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			var el = FindElement(def, r.Required("elementId"));
			return el == null ? Empty : new[] { ElementXml("ecmClientDataElement", def, el, null) };
		}

		/// <summary>GetClientFiles: token, uuid, definitionId, elementId; fileInfos*.</summary>
		private IEnumerable<XElement> GetClientFiles(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			string elementId = r.Required("elementId");
			var el = FindElement(def, elementId) ?? throw new SoapFault(SoapFault.Server, $"No entry {elementId} in definition {def.RemoteId}.");
			return el.Files.Select(f => FileXml("fileInfos", f, null)).ToList();
		}

		/// <summary>GetFileData: token, uuid, definitionId, fileId, part. Part 0 is the whole file; with a
		/// partSize the parts are 1..partCount. md5sum is the lowercase hex MD5 of the part's bytes.</summary>
		private IEnumerable<XElement> GetFileData(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			string fileId = r.Required("fileId");
			int part = (int)r.Long("part", 0);
			var file = state.Elements.Where(e => e.DefinitionId == def.RemoteId && !e.Deleted)
				.SelectMany(e => e.Files).FirstOrDefault(f => f.FileId == fileId)
				?? throw new SoapFault(SoapFault.FileNotFound, $"No file {fileId} in definition {def.RemoteId}.");

			byte[] bytes;
			int partsLeft;
			if (part == 0 || (file.PartSize <= 0 && part == 1))
			{
				bytes = file.Data;
				partsLeft = 0;
			}
			else if (file.PartSize > 0 && part >= 1 && part <= file.PartCount)
			{
				int start = (part - 1) * file.PartSize;
				bytes = file.Data.Skip(start).Take(file.PartSize).ToArray();
				partsLeft = file.PartCount - part;
			}
			else
			{
				throw new SoapFault(SoapFault.Server, $"File {fileId} has no part {part} (parts: {file.PartCount}).");
			}
			return new[]
			{
				Node("ecmFileData",
					X("fileId", file.FileId),
					X("name", file.Name),
					X("data", Convert.ToBase64String(bytes)),
					X("md5sum", Md5(bytes)),
					X("partsLeft", partsLeft))
			};
		}

		/// <summary>UploadClientFile: token, uuid, fileData{name, data (base64), md5sum, partsLeft}; reply fileId.</summary>
		private IEnumerable<XElement> UploadClientFile(SoapRequest r)
		{
			Auth(r);
			var fileData = r.Element("fileData") ?? throw new SoapFault(SoapFault.Client, "UploadClientFile: field 'fileData' is missing.");
			byte[] bytes;
			try
			{
				bytes = Convert.FromBase64String(fileData.Text("data") ?? "");
			}
			catch (FormatException)
			{
				throw new SoapFault(SoapFault.Client, "UploadClientFile: data is not base64.");
			}
			string md5 = Md5(bytes);
			string sent = fileData.Text("md5sum");
			if (!string.IsNullOrEmpty(sent) && !string.Equals(sent, md5, StringComparison.OrdinalIgnoreCase))
				throw new SoapFault(SoapFault.Server, $"UploadClientFile: MD5 mismatch (sent {sent}, data {md5}).");
			var upload = new ServerUpload { FileId = state.NewFileId(), Name = fileData.Text("name") ?? "file", Data = bytes, Md5 = md5, Received = DateTime.Now };
			state.Uploads.Add(upload);
			return new[] { X("fileId", upload.FileId) };
		}

		/// <summary>CommitClientData: token, uuid, definitionId, ecmClientDataElement{elementId (absent: new),
		/// deleted, values*{ecmFieldId, value}, files*{id, name, ...}}. A new entry gets the next
		/// AUTOINCREMENT values; files name uploads (or files the entry already has); an upload under
		/// the name of a file of the entry replaces it.</summary>
		private IEnumerable<XElement> CommitClientData(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			var sent = r.Element("ecmClientDataElement") ?? throw new SoapFault(SoapFault.Client, "CommitClientData: field 'ecmClientDataElement' is missing.");
			string elementId = sent.Text("elementId");
			bool created = string.IsNullOrEmpty(elementId);

			ServerElement el;
			if (created)
			{
				el = new ServerElement { DefinitionId = def.RemoteId };
			}
			else
			{
				el = FindElement(def, elementId) ?? throw new SoapFault(SoapFault.Server, $"No entry {elementId} in definition {def.RemoteId}.");
				if (el.ReadOnly) throw new SoapFault(SoapFault.Server, $"Entry {elementId} is read-only.");
			}

			var record = new CommitRecord { DefinitionId = def.RemoteId, Created = created, Deleted = !created && sent.Bool("deleted"), Time = DateTime.Now };
			var values = new Dictionary<long, string>();
			foreach (var v in sent.Children("values"))
			{
				long fieldId = v.Long("ecmFieldId");
				var field = def.Field(fieldId) ?? throw new SoapFault(SoapFault.Server, $"Definition {def.RemoteId} has no field {fieldId}.");
				CheckValue(field, v.Text("value"));
				record.Values[fieldId] = v.Text("value") ?? "";
				if (field.Type != "AUTOINCREMENT") values[fieldId] = v.Text("value") ?? "";
			}

			// check every file before anything changes
			var files = new List<(string id, string name, ServerUpload upload)>();
			foreach (var f in sent.Children("files"))
			{
				string id = f.Text("id");
				if (string.IsNullOrEmpty(id)) throw new SoapFault(SoapFault.Client, "CommitClientData: a file without id (upload it first).");
				var upload = state.Uploads.FirstOrDefault(u => u.FileId == id);
				if (upload != null && upload.ElementId != null && (created || upload.ElementId != el.ElementId))
					throw new SoapFault(SoapFault.Server, $"File {id} belongs to entry {upload.ElementId}.");
				if (upload == null && el.Files.All(x => x.FileId != id))
					throw new SoapFault(SoapFault.FileNotFound, $"No uploaded file {id}.");
				files.Add((id, f.Text("name"), upload));
				record.FileIds.Add(id);
			}

			// all checks passed: apply
			var now = state.NextTime();
			foreach (var pair in values) el.Values[pair.Key] = pair.Value;
			if (created)
			{
				el.ElementId = state.NewElementId();
				foreach (var field in def.Fields.Where(f => f.Type == "AUTOINCREMENT"))
					el.Values[field.RemoteId] = state.NextAutoIncrement(field).ToString(CultureInfo.InvariantCulture);
				state.Elements.Add(el);
			}
			foreach (var (id, name, upload) in files)
			{
				// an upload under the name of a file of the entry replaces that file
				var existing = el.Files.FirstOrDefault(x => x.FileId == id) ?? (upload == null ? null : el.Files.FirstOrDefault(x => x.Name == (string.IsNullOrEmpty(name) ? upload.Name : name)));
				if (upload != null && upload.ElementId == null)
				{
					el.Files.Remove(existing);
					el.Files.Add(new ServerFile { FileId = id, Name = string.IsNullOrEmpty(name) ? upload.Name : name, TransferType = "PLAIN", PartSize = 0, Data = upload.Data, Modified = now });
					upload.ElementId = el.ElementId;
				}
				else if (existing != null && !string.IsNullOrEmpty(name) && name != existing.Name)
				{
					existing.Name = name;
					existing.Modified = now;
				}
			}
			if (record.Deleted) el.Deleted = true;
			el.Modified = now;
			el.Revision++;
			record.ElementId = el.ElementId;
			state.Commits.Add(record);

			var status = Node("ecmCommitStatus",
				X("elementId", el.ElementId),
				X("revisionId", el.Revision),
				X("success", true));
			foreach (var id in record.FileIds) status.Add(X("fileIds", id));
			return new[] { status };
		}

		/// <summary>A value must be in the web service format of its field type (invariant numbers, true/false, ISO dates); empty is allowed.</summary>
		private static void CheckValue(ServerField field, string value)
		{
			if (string.IsNullOrWhiteSpace(value)) return;
			bool ok = field.Type switch
			{
				"INTEGER" or "AUTOINCREMENT" or "DOUBLE" or "CURRENCY" => Filters.TryNumber(value, out _),
				"DATE" or "DATETIME" or "TIME" => Filters.TryDate(value, out _),
				"BOOLEAN" => value.Trim().ToLowerInvariant() is "true" or "false" or "1" or "0",
				_ => true,
			};
			if (!ok) throw new SoapFault(SoapFault.Server, $"Field {field.Name} ({field.RemoteId}): '{value}' is not a valid {field.Type} value.");
		}

		/// <summary>ExecuteClientAction: token, uuid, actionId, elementId, comment. SETVALUE writes the
		/// action's value into its target field of the entry.</summary>
		private IEnumerable<XElement> ExecuteClientAction(SoapRequest r)
		{
			Auth(r);
			long actionId = r.Long("actionId", -1);
			string elementId = r.Required("elementId");
			string comment = r.Text("comment");
			var action = state.Actions.FirstOrDefault(a => a.RemoteId == actionId) ?? throw new SoapFault(SoapFault.Server, $"Unknown action {actionId}.");
			var el = state.Elements.FirstOrDefault(e => e.ElementId == elementId && !e.Deleted) ?? throw new SoapFault(SoapFault.Server, $"No entry {elementId}.");
			if (action.DefinitionId != el.DefinitionId) throw new SoapFault(SoapFault.Server, $"Action {actionId} is not available for entry {elementId}.");
			if (action.RequiresComment && string.IsNullOrWhiteSpace(comment)) throw new SoapFault(SoapFault.Client, $"Action {actionId} requires a comment.");
			if (action.Type != "SETVALUE") throw new SoapFault(SoapFault.Server, $"Action type {action.Type} is not supported.");
			el.Values[action.TargetFieldId] = action.Value;
			el.Modified = state.NextTime();
			el.Revision++;
			state.ExecutedActions.Add(new ActionRecord { ActionId = actionId, ElementId = elementId, Comment = comment, Time = DateTime.Now });
			return Empty;
		}

		#endregion

		#region online queries

		private static XElement FilterGroup(SoapRequest r) => r.Element("ecmClientFilterGroup") ?? r.Element("filterGroup");

		private List<ServerElement> Matching(ServerDefinition def, XElement group)
		{
			return state.Elements.Where(e => e.DefinitionId == def.RemoteId && !e.Deleted && Filters.Matches(def, e, group)).ToList();
		}

		/// <summary>The key of an entry over the grouping fields.</summary>
		private static string GroupKey(ServerElement el, List<long> fieldIds)
		{
			return string.Join("\u001f", fieldIds.Select(id => el.Value(id) ?? ""));
		}

		/// <summary>GetDocumentCount: token, uuid, definitionId, ecmClientFilterGroup, groupings*, applyOfflineFilters.
		/// With groupings it counts the distinct value combinations of those fields.</summary>
		private IEnumerable<XElement> GetDocumentCount(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			var groupings = r.Longs("groupings");
			var matching = Matching(def, FilterGroup(r));
			long count = groupings.Count > 0 ? matching.Select(e => GroupKey(e, groupings)).Distinct().Count() : matching.Count;
			return new[] { X("count", count) };
		}

		/// <summary>FindClientDocuments: token, uuid, definitionId, fieldIds*, groupingIds*, ecmClientFilterGroup,
		/// orderBy{fieldId, direction}, count, offset, applyOfflineFilters; ecmClientDataElements*.</summary>
		private IEnumerable<XElement> FindClientDocuments(SoapRequest r)
		{
			Auth(r);
			var def = RequireDefinition(r);
			var fieldIds = r.Longs("fieldIds");
			var groupingIds = r.Longs("groupingIds");
			int count = (int)r.Long("count", 0);
			long offset = Math.Max(0, r.Long("offset", 0));

			IEnumerable<ServerElement> result = Matching(def, FilterGroup(r));
			var orderBy = r.Element("orderBy");
			var sortField = orderBy == null ? null : def.Field(orderBy.Long("fieldId"));
			if (sortField != null)
			{
				bool desc = string.Equals(orderBy.Text("direction")?.Trim(), "DESC", StringComparison.OrdinalIgnoreCase);
				var comparer = Comparer<string>.Create((a, b) => Filters.SortCompare(sortField, a, b));
				result = desc ? result.OrderByDescending(e => e.Value(sortField.RemoteId), comparer) : result.OrderBy(e => e.Value(sortField.RemoteId), comparer);
			}
			if (groupingIds.Count > 0)
			{
				// one row per value combination, carrying only the grouping fields
				result = result.GroupBy(e => GroupKey(e, groupingIds)).Select(g => g.First());
				fieldIds = groupingIds;
			}
			result = result.Skip((int)Math.Min(offset, int.MaxValue));
			if (count > 0) result = result.Take(count);
			return result.Select(e => ElementXml("ecmClientDataElements", def, e, null, fieldIds, groupingIds.Count > 0)).ToList();
		}

		#endregion

		#region reply shapes

		/// <summary>An EcmClientDataElement: elementId, deleted, readonly, values*, files*, actions*.
		/// changed on a file means "changed after the cursor" (always true without a cursor). A group row
		/// (grouped FindClientDocuments) carries only the values of onlyFields.</summary>
		private XElement ElementXml(string name, ServerDefinition def, ServerElement el, DateTime? cursor, List<long> onlyFields = null, bool groupRow = false)
		{
			var x = Node(name, X("elementId", el.ElementId), X("deleted", el.Deleted), X("readonly", el.ReadOnly));
			if (el.Deleted) return x;
			foreach (var field in def.Fields)
			{
				if (onlyFields != null && onlyFields.Count > 0 && !onlyFields.Contains(field.RemoteId)) continue;
				string value = el.Value(field.RemoteId);
				if (value == null) continue;
				x.Add(Node("values", X("ecmFieldId", field.RemoteId), X("value", value), X("displayValue", LookupDisplay(field, value))));
			}
			if (groupRow) return x;
			foreach (var file in el.Files) x.Add(FileXml("files", file, cursor));
			foreach (var action in state.Actions.Where(a => a.DefinitionId == def.RemoteId))
				x.Add(new XElement(action.Xml) { Name = "actions" });
			return x;
		}

		private static XElement FileXml(string name, ServerFile file, DateTime? cursor)
		{
			return Node(name,
				X("id", file.FileId),
				X("name", file.Name),
				X("transferType", file.TransferType),
				X("changed", cursor == null || file.Modified > cursor),
				X("size", (long)file.Data.Length),
				X("partCount", file.PartCount),
				X("partSize", file.PartSize));
		}

		/// <summary>For a lookup field: the first text value of the entry it points at (e.g. the customer's name).</summary>
		private string LookupDisplay(ServerField field, string value)
		{
			if (field.LookupFieldId <= 0 || string.IsNullOrEmpty(value)) return null;
			var target = state.Field(field.LookupFieldId);
			if (target == null) return null;
			var targetDef = state.Definition(target.DefinitionId);
			var match = state.Elements.FirstOrDefault(e => e.DefinitionId == targetDef.RemoteId && !e.Deleted && Filters.Order(target, e.Value(target.RemoteId), value, false) == 0);
			var shown = targetDef.Fields.FirstOrDefault(f => f.Type == "STRING" && f.RemoteId != target.RemoteId);
			return match == null || shown == null ? null : match.Value(shown.RemoteId);
		}

		private static string Md5(byte[] bytes)
		{
			return Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
		}

		#endregion
	}
}
