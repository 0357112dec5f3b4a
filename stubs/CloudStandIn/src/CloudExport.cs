// Stands in for the cloud server's nightly database export of one location: a SQLite file made through the project's
// SQLiteDbContext with the location's company, location, tenant identifiers and tenant rows, zipped by 002 DataCompress
// with the password the local server sent.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.ImportExport;

namespace ZaldaTix.CloudStandIn
{
    public static class CloudExport
    {
        /// <summary>Returns the zip and the checksum of the SQLite file inside it.</summary>
        public static async Task<(byte[] zip, string checkSum)> BuildAsync(DefaultDbContext cloud, Guid locationID, string password)
        {
            var folder = Path.Combine(Path.GetTempPath(), "cloud-stand-in", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "export.db");
            try
            {
                var options = new DbContextOptionsBuilder<SQLiteDbContext>()
                    .UseSqlite($"Data Source={file};Foreign Keys=False;Pooling=False").Options;
                using (var export = new SQLiteDbContext(options, null) { EnableSaveChangeEvent = false })
                {
                    export.Database.EnsureCreated();
                    var location = await cloud.Locations.IgnoreQueryFilters().AsNoTracking().SingleAsync(l => l.LocationID == locationID);
                    var tenants = await cloud.TenantIdentifiers.AsNoTracking()
                        .Where(t => t.LocationID == locationID || (t.CompanyID == location.CompanyID && t.LocationID == null)).ToListAsync();
                    var tenantIDs = tenants.Select(t => (Guid?)t.TenantIdentifierID).ToList();
                    export.AddRange(tenants);
                    export.Add(await cloud.Companies.IgnoreQueryFilters().AsNoTracking().SingleAsync(c => c.CompanyID == location.CompanyID));
                    export.Add(location);
                    foreach (var type in new EntityLookup().GetAllTenantEntitiyTypesSortByDependency())
                        export.AddRange(cloud.Set(type).IgnoreQueryFilters().AsNoTracking()
                            .Where(r => tenantIDs.Contains(EF.Property<Guid?>(r, "TenantIdentifierID"))).ToList());
                    export.SaveChangesWithoutDataSync();
                }
                return (DataCompress.CompressFile(file, password), Checksum.Get(file));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
