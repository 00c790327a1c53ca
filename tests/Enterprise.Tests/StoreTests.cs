/*
 * Exercises the account's local store, each test on a fresh context from Accounts.NewContext:
 * settings that survive a rebuilt context, field rows removed with their parent, an offline
 * table's inserts, lookups, filters and deletes, the upload queue for new entries, vCard and
 * placeholder text built from entry fields, map pins and transactions that queue behind each
 * other. Most tests build on the customer definition from Accounts.CustomerDefinition and read or
 * write its fields NO, NAME, CITY, LAT and LNG.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Context;
using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The account's local store: settings, control rows, offline tables and the upload queue.
    /// </summary>
    [Collection("app")]
    public class StoreTests
    {
        [Fact]
        public void AccountSettingsPersistAcrossNewContext()
        {
            var ctx = Accounts.NewContext();
            ctx.Config.URL = "http://127.0.0.1:1/";
            ctx.Config.LOGIN = "demo";
            ctx.Config.PASSWORD = "secret";

            // Clearing the cache makes CreateContext build a new object, so the asserted login and
            // password must come from what the first context stored rather than from a shared
            // instance.
            XamarinContext.ClearContextCache();
            var again = XamarinContext.CreateContext(ctx.ContextIdentifier);

            Assert.NotSame(ctx, again);
            Assert.Equal("demo", again.Config.LOGIN);
            Assert.Equal("secret", again.Config.PASSWORD);
        }

        [Fact]
        public void ControlRowWithChildrenIsFoundByParentAndDeletedWithThem()
        {
            var ctx = Accounts.NewContext();
            var def = Accounts.CustomerDefinition(ctx);

            var fields = EcmFieldDefinition.QueryByParent(ctx, def.Id);
            // Assert.Equal on sequences checks order, so the child fields must come back as NO,
            // NAME, CITY, LAT, LNG.
            Assert.Equal(new[] { "NO", "NAME", "CITY", "LAT", "LNG" }, fields.Select(f => f.name));
            Assert.Equal(def, EcmIndexDefinition.QueryById(ctx, def.Id));

            // With true the delete also removes the five child field rows, which is why QueryAll
            // afterwards finds none.
            def.Delete(true);
            Assert.Null(EcmIndexDefinition.QueryById(ctx, def.Id));
            Assert.Empty(EcmFieldDefinition.QueryAll(ctx));
        }

        [Fact]
        public void OfflineTableStoresQueriesCountsUpdatesAndDeletes()
        {
            var ctx = Accounts.NewContext();
            var table = Accounts.CustomerDefinition(ctx).ToStorageTable();
            foreach (var (id, name) in new[] { ("1", "Alpha"), ("2", "Beta") })
            {
                // ElementId is set by hand here; the local insert test below shows the store
                // assigning one when it is left empty.
                var e = new Entry(table, false) { ElementId = id };
                e["NAME"] = name;
                e.ApplyChanges();
                table.Insert(e);
            }

            Assert.Equal(2, table.Count());
            var beta = table.QueryById("2");
            Assert.Equal("Beta", beta["NAME"]);

            beta["NAME"] = "Gamma";
            beta.ApplyChanges();
            table.Update(beta, false);
            // Single() proves Update replaced the stored NAME instead of adding a second row under
            // the new name.
            Assert.Equal("Gamma", table.QueryBy("NAME", "Gamma").Single()["NAME"]);
            var ignoreCase = new EcmClientFilterGroup(ctx);
            // EQUALSIGNORECASE lets lower-case 'gamma' match the stored 'Gamma'; the filter finds
            // entry 2 only if field 102 is NAME.
            ignoreCase.Filters.Add(new EcmClientFilter(ctx) { fieldId = 102, compareType = "EQUALSIGNORECASE", value1 = "gamma" });
            Assert.Equal("2", table.QueryAll(ignoreCase).Single().ElementId);

            // Delete takes the element id, and Count drops from 2 to 1.
            table.Delete("1");
            Assert.Equal(1, table.Count());
        }

        [Fact]
        public async Task SavedNewEntryIsQueuedAsLocalEntry()
        {
            var ctx = Accounts.NewContext();
            var table = Accounts.CustomerDefinition(ctx).ToStorageTable();
            var entry = new Entry(table, false);
            entry["NAME"] = "New";

            // The entry has no ElementId and no ApplyChanges call; the local insert gives it an id
            // starting with LOCAL_ and adds exactly one queue row pointing back at it.
            await table.InsertLocalAsync(entry);

            var queued = EcmLocalEntry.QueryAll(ctx).Single();
            Assert.Equal(entry.ElementId, queued.elementId);
            Assert.StartsWith("LOCAL_", entry.ElementId);
            // QueryEntry reads the queued row's entry back, so the NAME set before the insert must
            // have been saved.
            Assert.Equal("New", queued.QueryEntry()["NAME"]);
        }

        [Fact]
        public void VCardIsBuiltFromEntryFields()
        {
            var ctx = Accounts.NewContext();
            var entry = new Entry(Accounts.CustomerDefinition(ctx).ToStorageTable(), false);
            entry["NAME"] = "Miller";
            entry["CITY"] = "Berlin";
            entry.ApplyChanges();

            // NAME and CITY are reused as GEO latitude and longitude, so the GEO line asserted
            // below carries their text.
            var card = VCardSolver.GenerateVCard(new List<VCardSolver.VMapping>
            {
                new VCardSolver.N_name_m("NAME", 1),
                new VCardSolver.ADR_city_m("CITY", 1, VCardSolver.VLocalisationType.WORK),
                new VCardSolver.GENDER_m("NO"),
                new VCardSolver.GEO_latitude_m("NAME", 1),
                new VCardSolver.GEO_longitude_m("CITY", 1),
            }, entry);

            Assert.Contains("BEGIN:VCARD", card);
            Assert.Contains("Miller", card);
            Assert.Contains("TYPE=WORK", card);
            Assert.Contains("Berlin", card);
            // a field that is not text leaves the value empty
            Assert.Contains("GENDER:\n", card);
            // GEO in the 3.0 form, latitude first
            Assert.Contains("GEO:Miller;Berlin", card);
        }

        [Fact]
        public void PlaceholderReadsFieldsAndUserParameters()
        {
            var ctx = Accounts.NewContext();
            new EcmUserParam(ctx) { key = "region", value = "North" }.Insert();
            var entry = new Entry(Accounts.CustomerDefinition(ctx).ToStorageTable(), false);
            entry["NAME"] = "Miller";
            entry.ApplyChanges();

            // ##NAME## is replaced by the entry's field and =USERPARAM('region') by the parameter
            // inserted above, giving 'Miller (North)'.
            var text = PlaceholderSolver.Solve("##NAME## (=USERPARAM('region'))", DataType.STRING, new BasePlaceholderContext(entry));

            Assert.Equal("Miller (North)", text);
            // A duration past midnight wraps: 20:00 to 01:30 lasts 5.5 hours.
            Assert.Equal("05:30", PlaceholderSolver.Solve("=TIME_DIFF(31.07.2019 20:00,31.07.2019 01:30,duration)", DataType.STRING, new BasePlaceholderContext(entry)));
            // An empty first argument to BLOCKFORMAT yields empty text.
            Assert.Equal("", PlaceholderSolver.Solve("=BLOCKFORMAT(,3)", DataType.STRING, new BasePlaceholderContext(entry)));
            // The ';' in 'a;b' becomes ',', giving 'a,b'.
            Assert.Equal("a,b", PlaceholderSolver.Solve("=REPLACE('a;b', ';', ',')", DataType.STRING, new BasePlaceholderContext(entry)));
        }

        [Fact]
        public async Task MapPinComesFromCoordinateFields()
        {
            var ctx = Accounts.NewContext();
            var entry = new Entry(Accounts.CustomerDefinition(ctx).ToStorageTable(), false);
            entry["LAT"] = 52.5;
            entry["LNG"] = 13.4;
            entry.ApplyChanges();
            // With geoSource LATLONG the pin is read from fields 104 and 105, here LAT and LNG,
            // and returned as a (latitude, longitude) pair.
            var mask = new EcmClientMask(ctx) { geoSource = "LATLONG", mapLatitudeFieldId = 104, mapLongitudeFieldId = 105 };

            Assert.Equal((52.5, 13.4), await mask.GetMapPin(entry));
        }

        [Fact]
        public async Task SecondTransactionWaitsForTheFirst()
        {
            var ctx = Accounts.NewContext();
            await ctx.Database.BeginTransactionAsync();
            // The second call is not awaited yet, so the test can see it stays pending while the
            // first transaction is open.
            var second = ctx.Database.BeginTransactionAsync();

            Assert.False(second.IsCompleted);
            ctx.Database.Commit();
            // The first Commit lets the waiting transaction start, so the context is in a
            // transaction again and needs a second Commit.
            await second;
            Assert.True(ctx.Database.IsInTransaction);
            ctx.Database.Commit();
        }
    }
}
