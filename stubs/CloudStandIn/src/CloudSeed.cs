// Stands in for the cloud server's administration: on a new database it seeds the reference data, a company and a
// location with a real key (through 007 LocationService), and it issues a setup code for that location (through 007
// LocationSetupService). From then on every save in the stand-in's database is queued for the locations it concerns.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.CloudStandIn
{
    public static class CloudSeed
    {
        /// <summary>Returns the location and its new setup code (null when the location is set up already).</summary>
        public static async Task<(Location location, string setupCode)> PrepareAsync(IServiceProvider services)
        {
            using var scope = services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            var initializer = scope.ServiceProvider.GetRequiredService<IDefaultDbContextInitializer>();
            if (initializer.EnsureCreated())
            {
                await initializer.SeedCore(true, false);
                var company = new Company { Name = "Stand-in company", RegistrationId = "0", IsActive = true };
                db.Companies.Add(company);
                db.TenantIdentifiers.Add(new TenantIdentifier { CompanyID = company.CompanyID });
                await db.SaveChangesAsyncWithoutDataSync();
                await scope.ServiceProvider.GetRequiredService<ILocationService>().Create(
                    new LocationContract { Name = "Stand-in location", CompanyID = company.CompanyID, Active = true },
                    "stand-in-" + company.CompanyID.ToString("N"));
            }
            var location = await db.Locations.AsNoTracking().OrderBy(l => l.CreatedOn).FirstAsync(l => l.EncryptionKey != null);
            string setupCode = null;
            try
            {
                setupCode = (await scope.ServiceProvider.GetRequiredService<ILocationSetupService>().GenerateSetupCode(location.LocationID, 3600)).Code;
            }
            catch (InvalidActionException)
            {
                // The location has been set up with an earlier code.
            }
            Console.WriteLine($"Cloud stand-in: location {location.LocationID}, location key {location.EncryptionKey}, setup code {setupCode ?? "(none: set up already)"}");

            var store = services.GetRequiredService<CloudStore>();
            services.GetRequiredService<DbContextEventListener>().ChangesSaved += dataChanges => QueueForLocations(services, store, dataChanges);
            return (location, setupCode);
        }

        /// <summary>A location's rows go to that location, a company's rows to every location of the company.</summary>
        private static async Task QueueForLocations(IServiceProvider services, CloudStore store, DataChanges dataChanges)
        {
            var tenantIDs = dataChanges.Changes.Select(c => c.Values?["TenantIdentifierID"]?.ToObject<Guid?>())
                .Where(t => t.HasValue).Select(t => t.Value).Distinct().ToList();
            using var scope = services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            var companyIDs = await db.TenantIdentifiers.Where(t => tenantIDs.Contains(t.TenantIdentifierID) && t.LocationID == null)
                .Select(t => t.CompanyID).ToListAsync();
            var locationTenantIDs = await db.TenantIdentifiers
                .Where(t => t.LocationID != null && (tenantIDs.Contains(t.TenantIdentifierID) || companyIDs.Contains(t.CompanyID)))
                .Select(t => t.TenantIdentifierID).ToListAsync();
            foreach (var locationTenantID in locationTenantIDs)
                store.Queue(locationTenantID, dataChanges);
        }
    }
}
