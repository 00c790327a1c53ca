using System;
using System.IO;
using Elnevik.Context;
using SelriVex.Control;

namespace Enterprise.Tests
{
    /// <summary>
    /// An account as the app creates it, in a data folder of its own under the temp folder.
    /// </summary>
    internal static class Accounts
    {
        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "enterprise-tests", Guid.NewGuid().ToString("N"));
            Host.HostServices.Init(folder);
            return folder;
        }

        public static XamarinContext NewContext()
        {
            NewDataFolder();
            return XamarinContext.CreateContext(null);
        }

        /// <summary>
        /// A stored index definition "Customers" with an autoincrement, a name, a city and two
        /// coordinate fields, and its offline table.
        /// </summary>
        public static EcmIndexDefinition CustomerDefinition(XamarinContext ctx)
        {
            var def = new EcmIndexDefinition(ctx) { remoteId = 1, name = "Customers" };
            def.Fields.Add(new EcmFieldDefinition(ctx) { remoteId = 101, name = "NO", type = "AUTOINCREMENT" });
            def.Fields.Add(new EcmFieldDefinition(ctx) { remoteId = 102, name = "NAME", type = "STRING" });
            def.Fields.Add(new EcmFieldDefinition(ctx) { remoteId = 103, name = "CITY", type = "STRING" });
            def.Fields.Add(new EcmFieldDefinition(ctx) { remoteId = 104, name = "LAT", type = "DOUBLE", decimalPlaces = 6 });
            def.Fields.Add(new EcmFieldDefinition(ctx) { remoteId = 105, name = "LNG", type = "DOUBLE", decimalPlaces = 6 });
            def.Insert();
            def = EcmIndexDefinition.QueryByRemoteId(ctx, 1);
            def.ToStorageTable().Create();
            return def;
        }
    }
}
