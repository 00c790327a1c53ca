/*
 * Builds SOAP requests for the web service, one static method per operation, sends them through
 * EcmRequest.Execute and converts XML replies into SOAPObject instances by reflection. All
 * operations except Login start from AuthorizedRequest, which first awaits a valid token from the
 * context. RefreshTokenAsync is the only method that writes login results back to the config and
 * the context. It must succeed before any other call can get a token to send. Most methods return
 * the raw EcmServiceResponse, and callers read the reply elements themselves, typically through
 * ConvertTo. ConvertTo reads [SOAP] properties from child elements and recurses into nested
 * SOAPObjects and lists.
 */
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Synchronisation;
using SelriVex.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace SelriVex.WebService
{
    /// <summary>
    /// The requests to the ECM web service and the conversion of its replies into SOAPObjects.
    /// Every request but the login carries the current token and the device's uuid.
    /// </summary>
    public static class WebServiceRequests
    {
        /// <summary>
        /// Marks a property that is sent and received; Name overrides the element name.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = true)]
        public class SOAP : Attribute
        {
            /// <summary>
            /// A null name makes ConvertTo fall back to the property's own name, so [SOAP] alone
            /// maps a property to an element of the same name.
            /// </summary>
            public SOAP(string name = null)
            {
                Name = name;
            }

            public string Name { get; }
        }

        /// <summary>
        /// Marks the local id of the owning row; it is neither sent nor received.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = true)]
        public class SOAPParent : Attribute
        {
        }

        /// <summary>
        /// Passed unchanged to every Execute call in this class; no operation uses its own timeout.
        /// </summary>
        private const int TIMEOUT = 300;

        /// <summary>
        /// A request with the current token and the device uuid.
        /// </summary>
        private static async Task<EcmRequest> AuthorizedRequest(EcmContext ctx, string op)
        {
            // The token is awaited before the request exists, so every authorized operation first
            // waits on the context, and a failure there means nothing is sent.
            var token = await ctx.GetValidTokenAsync();
            var req = new EcmRequest(ctx, op);
            req.AddField("token", token.token);
            // A null or empty UUID leaves the field out entirely instead of sending an empty
            // value.
            if (!string.IsNullOrEmpty(ctx.Config.UUID)) req.AddField("uuid", ctx.Config.UUID);
            return req;
        }

        /// <summary>
        /// Logs in with the account's login and password and stores the new token on the context.
        /// </summary>
        public static async Task<EcmAccessToken> RefreshTokenAsync(EcmContext ctx, bool dataChanges = false, CancellationToken? token = null)
        {
            var config = ctx.Config;
            // Built directly instead of through AuthorizedRequest, because that helper would
            // itself await a valid token, which this login is meant to produce.
            var req = new EcmRequest(ctx, "Login");
            req.AddField("login", config.LOGIN);
            req.AddField("password", config.PASSWORD);
            // -1 means no tenant is chosen, so the field is omitted; any other value, including 0,
            // is sent.
            if (config.TENANT != -1) req.AddField("tenant", config.TENANT);
            if (!string.IsNullOrEmpty(config.UUID)) req.AddField("uuid", config.UUID);
            req.AddField("dataChanges", dataChanges);
            var response = await req.Execute(ctx, TIMEOUT, token);
            // A reply that is no SOAP at all means the URL does not point at the web service.
            if (!response.successful && response.exception == null && response.bodyNode == null)
            {
                throw new InvalidServerException(config.URL);
            }
            // Runs only after the non-SOAP check, so a URL that answers with something other than
            // SOAP surfaces as InvalidServerException rather than a generic error.
            response.ThrowOnError();
            // A successful reply without an ecmAccessToken element is treated as malformed, and
            // nothing on the config or context has changed yet.
            var node = response.SelectSingle("ecmAccessToken") ?? throw new InvalidResponseException(response);
            var accessToken = ConvertTo<EcmAccessToken>(ctx, node);
            accessToken.RequestedWithDataChanges = dataChanges;
            config.SERVER_VERSION = accessToken.serverVersion;
            config.LASTSYNC_FORMATTYPE = accessToken.deviceFormatType;
            // Picks the customer whose remoteId equals currentCustomer; when none matches, TENANT
            // and TENANTREFID keep their previous values.
            var customer = accessToken.customers.FirstOrDefault(c => c.remoteId == accessToken.currentCustomer);
            if (customer != null)
            {
                config.TENANT = customer.remoteId;
                config.TENANTREFID = customer.refId;
            }
            // Stored last, so if any step above throws, ctx.Token still holds the previous token.
            // The config may, however, already carry the new server version and format type.
            ctx.Token = accessToken;
            return accessToken;
        }

        public static async Task<EcmServiceResponse> GetNewDeviceIdAsync(EcmContext ctx)
        {
            var req = await AuthorizedRequest(ctx, "GetNewDeviceId");
            // Device details come from the context, while the format type comes from the config.
            req.AddField("deviceType", ctx.DeviceType);
            req.AddField("platform", ctx.RuntimePlatform);
            req.AddField("deviceIdentifier", ctx.DeviceIdentifier);
            req.AddField("formatType", ctx.Config.FORMATTYPE);
            return await req.Execute(ctx, TIMEOUT);
        }

        public static async Task<EcmServiceResponse> GetUserInfo(EcmContext ctx)
        {
            return await (await AuthorizedRequest(ctx, "GetUserInfo")).Execute(ctx, TIMEOUT);
        }

        public static async Task<EcmServiceResponse> GetCustomerConfig(EcmContext ctx)
        {
            return await (await AuthorizedRequest(ctx, "GetCustomerConfig")).Execute(ctx, TIMEOUT);
        }

        /// <summary>
        /// Tells the server the device's format type; once accepted it is the last synced one.
        /// </summary>
        public static async Task<EcmServiceResponse> UpdateDeviceFormatType(EcmContext ctx)
        {
            var req = await AuthorizedRequest(ctx, "UpdateDeviceFormatType");
            req.AddField("formatType", ctx.Config.FORMATTYPE);
            var response = await req.Execute(ctx, TIMEOUT);
            // LASTSYNC_FORMATTYPE changes only on a successful reply. A failed call leaves it
            // differing from FORMATTYPE.
            if (response.successful)
            {
                ctx.Config.LASTSYNC_FORMATTYPE = ctx.Config.FORMATTYPE;
            }
            return response;
        }

        public static async Task<EcmServiceResponse> GetGlobalFilters(EcmContext ctx)
        {
            return await (await AuthorizedRequest(ctx, "GetGlobalFilters")).Execute(ctx, TIMEOUT);
        }

        /// <summary>
        /// The index definitions of the device with their fields (reply elements ecmIndexDefinitions).
        /// </summary>
        public static async Task<EcmServiceResponse> GetIndexDefinitions(EcmContext ctx)
        {
            return await (await AuthorizedRequest(ctx, "GetIndexDefinitions")).Execute(ctx, TIMEOUT);
        }

        /// <summary>
        /// The client masks of the device with their children (reply elements ecmClientMasks).
        /// </summary>
        public static async Task<EcmServiceResponse> GetClientMasks(EcmContext ctx)
        {
            return await (await AuthorizedRequest(ctx, "GetClientMasks")).Execute(ctx, TIMEOUT);
        }

        /// <summary>
        /// The next page of changed elements of a definition after its sync cursor (lastSync).
        /// </summary>
        public static async Task<EcmServiceResponse> GetClientData(EcmContext ctx, EcmIndexDefinition definition, CancellationToken? token = null, int maxElements = 100)
        {
            var req = await AuthorizedRequest(ctx, "GetClientData");
            req.AddField("definitionId", definition.remoteId);
            // The cursor is sent as stored on the definition; this method does not advance it from
            // the reply.
            req.AddField("lastSync", definition.lastSync);
            // Page size; 100 unless the caller passes another value.
            req.AddField("maxElements", maxElements);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> GetClientDocument(EcmContext ctx, long definitionId, string elementId, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "GetClientDocument");
            req.AddField("definitionId", definitionId);
            req.AddField("elementId", elementId);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> GetClientFiles(EcmContext ctx, long definitionId, string elementId, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "GetClientFiles");
            req.AddField("definitionId", definitionId);
            req.AddField("elementId", elementId);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> GetFileData(EcmContext ctx, long definitionId, string fileId, int part, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "GetFileData");
            req.AddField("definitionId", definitionId);
            req.AddField("fileId", fileId);
            req.AddField("part", part);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> UploadClientFile(EcmContext ctx, EcmFileData fileData, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "UploadClientFile");
            req.AddField("fileData", fileData, true);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> CommitClientData(EcmContext ctx, long definitionId, EcmClientDataElement element, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "CommitClientData");
            req.AddField("definitionId", definitionId);
            req.AddField("ecmClientDataElement", element, true);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> ExecuteClientAction(EcmContext ctx, long actionId, string elementId, string comment = null, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "ExecuteClientAction");
            req.AddField("actionId", actionId);
            req.AddField("elementId", elementId);
            req.AddField("comment", comment);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> HasDataChanges(EcmContext ctx, long definitionId, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "HasDataChanges");
            req.AddField("definitionId", definitionId);
            // The cursor is looked up locally by remote id. When no local definition has that id,
            // null is sent as lastSync.
            req.AddField("lastSync", EcmIndexDefinition.QueryByRemoteId(ctx, definitionId)?.lastSync);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> GetDocumentCount(EcmContext ctx, long definitionId, EcmClientFilterGroup filterGroup, long[] groupings, bool applyOfflineFilters, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "GetDocumentCount");
            req.AddField("definitionId", definitionId);
            req.AddField("ecmClientFilterGroup", filterGroup);
            // The arrays are converted to lists before AddField; a null array stays null through
            // the ?. operator.
            req.AddField("groupings", groupings?.ToList());
            req.AddField("applyOfflineFilters", applyOfflineFilters);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        public static async Task<EcmServiceResponse> FindClientDocuments(EcmContext ctx, long definitionId, long[] fieldIds, long[] groupingIds, EcmClientFilterGroup filterGroup, EcmClientSort orderBy, int count, long offset, bool applyOfflineFilters, CancellationToken? token = null)
        {
            var req = await AuthorizedRequest(ctx, "FindClientDocuments");
            req.AddField("definitionId", definitionId);
            req.AddField("fieldIds", fieldIds?.ToList());
            req.AddField("groupingIds", groupingIds?.ToList());
            req.AddField("ecmClientFilterGroup", filterGroup);
            req.AddField("orderBy", orderBy);
            req.AddField("count", count);
            req.AddField("offset", offset);
            req.AddField("applyOfflineFilters", applyOfflineFilters);
            return await req.Execute(ctx, TIMEOUT, token);
        }

        #region Conversion

        /// <summary>
        /// Builds a T from a reply element: each [SOAP] property is read from the direct child
        /// elements of its name; lists are filled in place, missing elements keep the default.
        /// </summary>
        public static T ConvertTo<T>(EcmContext ctx, XmlNode node) where T : SOAPObject
        {
            // The cast cannot fail for the object itself, because the non-generic overload
            // instantiates exactly typeof(T).
            return (T)ConvertTo(ctx, typeof(T), node);
        }

        public static List<T> ConvertTo<T>(EcmContext ctx, XmlNodeList nodes) where T : SOAPObject
        {
            // An empty node list yields an empty list, never null.
            var list = new List<T>();
            foreach (XmlNode node in nodes)
            {
                list.Add(ConvertTo<T>(ctx, node));
            }
            return list;
        }

        private static object ConvertTo(EcmContext ctx, Type type, XmlNode node)
        {
            // The type needs a public constructor taking an EcmContext; otherwise Activator throws
            // MissingMethodException.
            var obj = Activator.CreateInstance(type, ctx);
            // Only public properties are considered; properties without a [SOAP] attribute,
            // including inherited ones found via the true flag, are skipped.
            foreach (var prop in type.GetProperties())
            {
                var soap = prop.GetCustomAttribute<SOAP>(true);
                if (soap == null) continue;
                var name = soap.Name ?? prop.Name;
                // Only direct element children are matched, and by LocalName, so a namespace
                // prefix on the reply element does not stop a match; grandchildren with the same
                // name are never picked up.
                var children = node.ChildNodes.Cast<XmlNode>().Where(c => c.NodeType == XmlNodeType.Element && c.LocalName == name).ToList();
                // A property with no matching element keeps whatever value the constructor gave
                // it.
                if (children.Count == 0) continue;

                var propType = prop.PropertyType;
                // Only exactly List<T> takes the list path; arrays or other collection types fall
                // through to the single-value branch.
                if (propType.IsGenericType && propType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // An existing list instance is reused. A null list is created only when the
                    // property has a setter; otherwise the property is skipped.
                    var list = (IList)prop.GetValue(obj);
                    if (list == null)
                    {
                        if (!prop.CanWrite) continue;
                        list = (IList)Activator.CreateInstance(propType);
                        prop.SetValue(obj, list);
                    }
                    // Cleared so the reply replaces earlier contents instead of appending; for
                    // example, three <values> children always leave exactly three items.
                    list.Clear();
                    var itemType = propType.GetGenericArguments()[0];
                    foreach (var child in children)
                    {
                        list.Add(ConvertValue(ctx, itemType, child));
                    }
                }
                else if (prop.CanWrite)
                {
                    // When several elements share the name of a non-list property, only the first
                    // is used and the rest are ignored.
                    var value = ConvertValue(ctx, propType, children[0]);
                    // A null result (empty text for a non-string type) leaves the default in place
                    // instead of overwriting it.
                    if (value != null) prop.SetValue(obj, value);
                }
            }
            return obj;
        }

        private static object ConvertValue(EcmContext ctx, Type type, XmlNode node)
        {
            if (typeof(SOAPObject).IsAssignableFrom(type))
            {
                // Nested objects recurse through ConvertTo, so a SOAPObject inside a list item is
                // filled by the same rules.
                return ConvertTo(ctx, type, node);
            }
            var text = node.InnerText;
            if (string.IsNullOrEmpty(text))
            {
                // Empty text stays an empty string for string properties; for every other type it
                // gives null, which the caller treats as "keep the default".
                return type == typeof(string) ? text : null;
            }
            // Nullable types are unwrapped, so a long? property is parsed as long.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string)) return text;
            // Only "1" or "true" (any case) give true; any other text, such as "0" or "yes", gives
            // false without an error.
            if (target == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            // XML dateTime text is parsed and converted to local time, so a value with a UTC
            // offset is shifted to the machine's zone.
            if (target == typeof(DateTime)) return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Local);
            // Enum names are matched ignoring case; an unknown name throws ArgumentException,
            // which aborts the whole conversion.
            if (target.IsEnum) return Enum.Parse(target, text, true);
            // Invariant culture means "3.5" parses as 3.5 regardless of device locale; text that
            // does not fit the type throws FormatException or OverflowException.
            return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
