/*
 * Exercises the data layer on PostgreSQL and SQLite: schema creation, CreatedOn and LastModifiedOn
 * stamping on save, soft delete and its query filter, the DataChanges report raised through
 * DbContextEventListener after a save, the dependency order of tenant entity types from
 * EntityLookup, the ModuleActionPermission string conversion and culture-independent seeding.
 * DataLayerDatabase is an xUnit class fixture that creates the PostgreSQL database once and drops
 * it after the last test. Every context a test opens through NewContext shares that test
 * instance's one listener, so a handler added to ChangesSaved hears saves from all of them. The
 * SQLite test stands apart and works on its own temporary file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Xunit;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Tests
{
    public class DataLayerDatabase : IDisposable
    {
        public readonly DbContextOptions<PostgreSqlDbContext> Options = new DbContextOptionsBuilder<PostgreSqlDbContext>()
            .UseNpgsql(TestDatabase.NewConnectionString("data")).Options;
        /// <summary>
        /// True only when EnsureCreated made the schema itself, which it does only if the database
        /// did not exist yet; the first test asserts this.
        /// </summary>
        public readonly bool Created;

        public DataLayerDatabase()
        {
            using var db = new PostgreSqlDbContext(Options, new DbContextEventListener());
            Created = db.Database.EnsureCreated();
        }

        public void Dispose()
        {
            using var db = new PostgreSqlDbContext(Options, new DbContextEventListener());
            db.Database.EnsureDeleted();
        }
    }

    public class DataLayerTests : IClassFixture<DataLayerDatabase>
    {
        private readonly DataLayerDatabase _database;
        /// <summary>
        /// One listener per test instance, handed to every context NewContext builds.
        /// </summary>
        private readonly DbContextEventListener _listener = new DbContextEventListener();

        public DataLayerTests(DataLayerDatabase database) => _database = database;

        private PostgreSqlDbContext NewContext() => new PostgreSqlDbContext(_database.Options, _listener);

        private static Vendor NewVendor(string name) => new Vendor { VendorID = Guid.NewGuid(), Name = name, IsActive = true };

        [Fact]
        public async Task EnsureCreated_MakesSchema_AndSaveStampsTimes()
        {
            Assert.True(_database.Created);
            var vendor = NewVendor("stamped");
            using (var db = NewContext())
            {
                db.Vendors.Add(vendor);
                await db.SaveChangesAsync();
            }
            using (var db = NewContext())
            {
                var saved = await db.Vendors.SingleAsync(v => v.VendorID == vendor.VendorID);
                // Checks only that the stamp is recent, within five minutes of now, not an exact
                // time.
                Assert.True(saved.CreatedOn > DateTimeOffset.UtcNow.AddMinutes(-5));
                Assert.True(saved.LastModifiedOn >= saved.CreatedOn);
            }
        }

        [Fact]
        public async Task SoftDelete_HidesRow_ButIgnoreQueryFiltersFindsIt()
        {
            var vendor = NewVendor("soft");
            using (var db = NewContext())
            {
                db.Vendors.Add(vendor);
                await db.SaveChangesAsync();
                // Soft deleting after the first save turns the second save into an update of a
                // tracked row rather than a delete.
                vendor.SoftDelete();
                await db.SaveChangesAsync();
            }
            using (var db = NewContext())
            {
                Assert.False(await db.Vendors.AnyAsync(v => v.VendorID == vendor.VendorID));
                // IgnoreQueryFilters skips the global filter, so the row is still stored and
                // flagged as deleted.
                Assert.True((await db.Vendors.IgnoreQueryFilters().SingleAsync(v => v.VendorID == vendor.VendorID)).HasBeenDeleted());
            }
        }

        [Fact]
        public async Task Save_ReportsAddedModifiedDeleted_AndWithoutDataSyncDoesNot()
        {
            Vendor modified = NewVendor("before"), deleted = NewVendor("deleted"), added = NewVendor("added");
            using (var db = NewContext())
            {
                db.Vendors.AddRange(modified, deleted);
                // Setup rows are saved without data sync and before any handler is attached, so
                // the first report heard below holds only the three changes that follow.
                await db.SaveChangesAsyncWithoutDataSync();
            }

            // RunContinuationsAsynchronously keeps the awaiting test from resuming inline inside
            // the listener's callback.
            var heard = new TaskCompletionSource<DataChanges>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The handler stays attached for the rest of the test; TrySetResult ignores later
            // saves once the source is completed, and because the lambda captures the variable
            // heard, reassigning it below redirects the next report.
            _listener.ChangesSaved += changes => { heard.TrySetResult(changes); return Task.CompletedTask; };
            using (var db = NewContext())
            {
                // Attach marks the vendor Unchanged and setting one property marks only Name
                // modified, which is why ModifiedProperties must be exactly Name.
                db.Attach(modified).Property(v => v.Name).CurrentValue = "after";
                // Attaching and then removing turns a row that was never loaded into a delete.
                db.Remove(db.Attach(deleted).Entity);
                db.Vendors.Add(added);
                await db.SaveChangesAsync();
            }
            var sent = await heard.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // The assertions below run on a Newtonsoft JSON round-trip copy, so they also show the
            // report survives serialization.
            var dataChanges = JsonConvert.DeserializeObject<DataChanges>(JsonConvert.SerializeObject(sent));

            Assert.Equal(sent.SaveChangeID, dataChanges.SaveChangeID);
            // Finds the single change whose one key equals the vendor's id; it fails if the vendor
            // appears twice or not at all.
            DataChange Change(Vendor v) => Assert.Single(dataChanges.Changes, c => c.EntityKeys.Single() == v.VendorID);
            Assert.Equal(DataChangeAction.Added, Change(added).Action);
            Assert.Equal("added", (string)Change(added).Values["Name"]);
            Assert.Equal(DataChangeAction.Modified, Change(modified).Action);
            Assert.Equal(new[] { "Name" }, Change(modified).ModifiedProperties);
            Assert.Equal(DataChangeAction.Deleted, Change(deleted).Action);
            // Exactly three changes: nothing from the setup save leaks into this report.
            Assert.Equal(3, dataChanges.Changes.Count);

            heard = new TaskCompletionSource<DataChanges>(TaskCreationOptions.RunContinuationsAsynchronously);
            Vendor unsynced = NewVendor("unsynced"), synced = NewVendor("synced");
            using (var db = NewContext())
            {
                db.Vendors.Add(unsynced);
                // The skipped save is not carried into the next report: the save after it, in the
                // same context, reports only the synced vendor.
                await db.SaveChangesAsyncWithoutDataSync();
                db.Vendors.Add(synced);
                await db.SaveChangesAsync();
            }
            var next = await heard.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(synced.VendorID, Assert.Single(next.Changes).EntityKeys.Single());
        }

        /// <summary>
        /// CycleA and CycleB reference each other through a navigation plus a matching ID property,
        /// the pattern the order check below treats as a dependency.
        /// </summary>
        public class CycleA { public CycleB CycleB { get; set; } public Guid CycleBID { get; set; } }
        public class CycleB { public CycleA CycleA { get; set; } public Guid CycleAID { get; set; } }
        /// <summary>
        /// Replaces the type source so the sort runs over just the two cyclic types.
        /// </summary>
        private class CycleLookup : EntityLookup
        {
            protected override IEnumerable<Type> GetAllTenantBasedEntityTypes() => new[] { typeof(CycleA), typeof(CycleB) };
        }

        [Fact]
        public void EntityLookup_ReturnsEveryTenantType_AfterTheTypesItReferences()
        {
            var sorted = Task.Run(() => new EntityLookup().GetAllTenantEntitiyTypesSortByDependency()).Result;
            using var db = NewContext();
            // The expected set is every tenant entity of the models namespace in the EF model,
            // minus those derived from ShadowTenantSoftDeleteEntityBase.
            var expected = db.Model.GetEntityTypes().Select(t => t.ClrType)
                .Where(t => typeof(ITenantEntity).IsAssignableFrom(t) && !typeof(ShadowTenantSoftDeleteEntityBase).IsAssignableFrom(t)
                    && t.Namespace == "ZaldaTix.Shared.Data.Models");
            // Both sides are ordered by name so the comparison checks membership, not the
            // dependency order.
            Assert.Equal(expected.OrderBy(t => t.Name), sorted.OrderBy(t => t.Name));

            // A property counts as a reference when its type is another listed type and a sibling
            // named as the property plus ID exists, ignoring case; self references are skipped,
            // and the referenced type must appear earlier in the list.
            for (int i = 0; i < sorted.Count; i++)
            {
                var props = sorted[i].GetProperties();
                foreach (var reference in props.Where(p => p.PropertyType != sorted[i] && sorted.Contains(p.PropertyType)
                    && props.Any(id => string.Equals(id.Name, p.Name + "ID", StringComparison.OrdinalIgnoreCase))))
                {
                    Assert.True(sorted.IndexOf(reference.PropertyType) < i, $"{sorted[i].Name} comes before {reference.PropertyType.Name}");
                }
            }

            var cycle = Task.Run(() => new CycleLookup().GetAllTenantEntitiyTypesSortByDependency());
            // The timed wait lets a sort that loops on the cycle fail the test instead of hanging
            // the run; both types must still be returned.
            Assert.True(cycle.Wait(TimeSpan.FromSeconds(10)), "two types referencing each other hang the sort");
            Assert.Equal(2, cycle.Result.Count);
        }

        [Fact]
        public void ModuleActionPermission_EveryDeclaredCodeConvertsBothWays()
        {
            // Only literal fields whose value contains a pipe are module and action codes; each
            // must convert to ModuleActionPermission and back to the same string.
            foreach (var code in typeof(ModuleActionPermission).GetFields().Where(f => f.IsLiteral).Select(f => (string)f.GetValue(null)).Where(c => c.Contains('|')))
                Assert.Equal(code, (string)(ModuleActionPermission)code);
        }

        [Fact]
        public async Task SeedCore_UnderACommaDecimalCulture_ReadsTheDotDecimalRounding()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so culture-sensitive parsing would
            // misread a dot-decimal rounding value.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var db = NewContext();
                // seedTenant false limits seeding to core data such as currencies.
                await new DefaultDbContextInitializer(db, null, null).SeedCore(seedTenant: false);
            }
            finally
            {
                // Restored in finally so the German culture never leaks into later tests on this
                // thread.
                CultureInfo.CurrentCulture = culture;
            }
            using var check = NewContext();
            Assert.Equal(0.01, (await check.Currencies.SingleAsync(c => c.Label == "USD")).Rounding);
        }

        [Fact]
        public async Task SQLite_EnsureCreated_StoresSyncStatusArrays()
        {
            // A unique file per run keeps runs from sharing a database.
            var file = Path.Combine(Path.GetTempPath(), $"zt_data_{Guid.NewGuid():N}.db");
            // Pooling=False lets the connection close fully on dispose, so File.Delete in finally
            // can remove the file.
            var options = new DbContextOptionsBuilder<SQLiteDbContext>().UseSqlite($"Data Source={file};Pooling=False").Options;
            // SQLite has no array column type, so reading back equal Guid and string arrays shows
            // the context maps them to something it can store and restore.
            var status = new DataChangeSyncStatus { EntityKeys = new[] { Guid.NewGuid(), Guid.NewGuid() }, ModifiedProperties = new[] { "Name", "Email" }, SavedAt = DateTime.UtcNow };
            try
            {
                using (var db = new SQLiteDbContext(options, new DbContextEventListener()))
                {
                    Assert.True(db.Database.EnsureCreated());
                    db.DataChangeSyncStatuses.Add(status);
                    await db.SaveChangesAsyncWithoutDataSync();
                }
                using (var db = new SQLiteDbContext(options, new DbContextEventListener()))
                {
                    var read = await db.DataChangeSyncStatuses.SingleAsync();
                    Assert.Equal(status.EntityKeys, read.EntityKeys);
                    Assert.Equal(status.ModifiedProperties, read.ModifiedProperties);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
