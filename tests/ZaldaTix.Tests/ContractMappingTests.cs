/*
 * Checks the contract mapping extensions against a real PostgreSQL database: MapToModel onto new
 * and tracked entities, MapToContract from entities with children, SelectTo projections inside
 * queries, and conversions of money, int ids and images. The nested Database fixture creates the
 * schema once for the class and drops it when xUnit disposes the fixture. xUnit builds a new
 * ContractMappingTests for every test, so each test seeds its own group under a fresh groupId and
 * finds only that row. Each step opens a short-lived context through NewDb, so tracked state never
 * carries from one step to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Xunit;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Tests
{
    public class ContractMappingTests : IClassFixture<ContractMappingTests.Database>
    {
        /// <summary>
        /// Shared by every test in the class through IClassFixture: its constructor runs once
        /// before the first test and Dispose once after the last.
        /// </summary>
        public class Database : IDisposable
        {
            /// <summary>
            /// Built once and reused by every context NewDb creates, so all of them point at the
            /// same database.
            /// </summary>
            public readonly DbContextOptions<PostgreSqlDbContext> Options =
                new DbContextOptionsBuilder<PostgreSqlDbContext>().UseNpgsql(TestDatabase.NewConnectionString("mapping")).Options;

            public Database()
            {
                using var db = NewDb();
                // EnsureCreated builds the tables straight from the model, without migrations.
                db.Database.EnsureCreated();
            }

            public PostgreSqlDbContext NewDb() => new PostgreSqlDbContext(Options, new DbContextEventListener());

            public void Dispose()
            {
                using var db = NewDb();
                db.Database.EnsureDeleted();
            }
        }

        private readonly Database database;
        /// <summary>
        /// New for every test, since xUnit constructs this class once per test; queries below find
        /// the seeded group only by this id.
        /// </summary>
        private readonly Guid groupId = Guid.NewGuid();

        public ContractMappingTests(Database database)
        {
            this.database = database;
            using var db = NewDb();
            // Seeds in a context that is disposed at once, so no test starts with this group
            // already tracked; the options get SortNumber 1 and 2 for the ordered query further
            // down.
            db.VariantGroups.Add(new VariantGroup
            {
                VariantGroupID = groupId,
                Name = "Size",
                VariantOptions = new List<VariantOption> { new VariantOption { Name = "S", SortNumber = 1 }, new VariantOption { Name = "L", SortNumber = 2 } }
            });
            db.SaveChanges();
        }

        private PostgreSqlDbContext NewDb() => database.NewDb();

        [Fact]
        public async Task Contract_MapsOntoTrackedEntity_AndSaves()
        {
            using (var db = NewDb())
            {
                var tracked = await db.VariantGroups.SingleAsync(g => g.VariantGroupID == groupId);
                var result = new VariantGroupContract { VariantGroupID = groupId, Name = "Cup size", DisplayName = "Cup" }.MapToModel(tracked);
                // Given a target, MapToModel returns that same instance rather than a new entity,
                // which is why the following SaveChangesAsync writes the new values.
                Assert.Same(tracked, result);
                await db.SaveChangesAsync();
            }
            // A new context reads from the database, not from the first context's identity cache.
            using var check = NewDb();
            var saved = await check.VariantGroups.SingleAsync(g => g.VariantGroupID == groupId);
            Assert.Equal(("Cup size", "Cup"), (saved.Name, saved.DisplayName));
        }

        [Fact]
        public async Task DetachedEntity_MapsOntoTrackedEntity_ScalarsOnly()
        {
            using var db = NewDb();
            // AsNoTracking gives a separate instance, so the tracked query below returns a
            // different object and the mapping really copies between two entities.
            var detached = await db.VariantGroups.AsNoTracking().SingleAsync(g => g.VariantGroupID == groupId);
            detached.Name = "Renamed";
            var tracked = await db.VariantGroups.Include(g => g.VariantOptions).SingleAsync(g => g.VariantGroupID == groupId);
            // The detached copy never loaded VariantOptions, so the count staying at 2 shows that
            // only scalar values are copied and the loaded collection is left alone.
            detached.MapToModel(tracked);
            Assert.Equal("Renamed", tracked.Name);
            Assert.Equal(2, tracked.VariantOptions.Count);
            Assert.Equal(EntityState.Modified, db.Entry(tracked).State);
        }

        [Fact]
        public async Task EntityWithChildren_MapsToContract()
        {
            using var db = NewDb();
            var group = await db.VariantGroups.Include(g => g.VariantOptions).SingleAsync(g => g.VariantGroupID == groupId);
            var contract = group.MapToContract<VariantGroupContract>();
            Assert.Equal("Size", contract.Name);
            // Sorted before comparing because the order of the loaded children is not fixed.
            Assert.Equal(new[] { "L", "S" }, contract.VariantOptions.Select(o => o.Name).OrderBy(n => n));
            Assert.All(contract.VariantOptions, o => Assert.Equal(groupId, o.VariantGroupID));
            // A null entity maps to a null contract rather than throwing.
            Assert.Null(((VariantGroup)null).MapToContract<VariantGroupContract>());
        }

        [Fact]
        public async Task SelectTo_ProjectsPostgreSqlQueryIntoContracts()
        {
            using var db = NewDb();
            // No Include is given, yet the projection still fills VariantOptions with both
            // options.
            var groups = await db.VariantGroups.Where(g => g.VariantGroupID == groupId).SelectTo<VariantGroup, VariantGroupContract>().ToListAsync();
            Assert.Equal(2, Assert.Single(groups).VariantOptions.Count);
            // The single-type-argument form; OrderBy runs before the projection, so SortNumber 1
            // and 2 give the order S, L.
            var options = await db.VariantOptions.Where(o => o.VariantGroupID == groupId).OrderBy(o => o.SortNumber).SelectTo<VariantOptionContract>().ToListAsync();
            Assert.Equal(new[] { "S", "L" }, options.Select(o => o.Name));
        }

        [Fact]
        public async Task PurchaseOrderAmount_KeepsItsCents_AndUOMUpdateMapsItsIntClassId()
        {
            // The amount 123456.78 goes from JSON through the contract, the entity and a database
            // round trip; the final decimal comparison needs every step to keep both cents digits.
            var order = JsonConvert.DeserializeObject<PurchaseOrderContract>("{\"Amount\":123456.78}").MapToModel<PurchaseOrder>();
            using (var db = NewDb())
            {
                db.PurchaseOrders.Add(order);
                await db.SaveChangesAsync();
            }
            using (var db = NewDb())
            {
                var saved = await db.PurchaseOrders.SingleAsync(p => p.PurchaseOrderID == order.PurchaseOrderID);
                Assert.Equal(123456.78m, Convert.ToDecimal(saved.MapToContract<PurchaseOrderContract>().Amount));
            }
            // The entity starts with class id 1 and the update contract carries 3, so the result
            // shows the int class id is copied over the existing value.
            var uom = JsonConvert.DeserializeObject<UOMUpdateContract>("{\"Symbol\":\"BOX\",\"UOMClassID\":3}").MapToModel(new UOM { UOMClassID = 1 });
            Assert.Equal((3, "BOX"), (uom.UOMClassID, uom.Symbol));
        }

        [Fact]
        public void PrinterImage_TravelsAsBase64()
        {
            // The contract carries the image as a Base64 string and the entity as raw bytes;
            // mapping back must give the same string for the same three bytes.
            var printer = new PrinterContract { Name = "Kitchen", Image = Convert.ToBase64String(new byte[] { 1, 2, 3 }) }.MapToModel<Printer>();
            Assert.Equal(new byte[] { 1, 2, 3 }, printer.Image);
            Assert.Equal("AQID", printer.MapToContract<PrinterContract>().Image);
        }
    }
}
