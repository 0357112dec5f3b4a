/*
 * Copies a database exported from the cloud into the local database. TransferDatabase opens the
 * downloaded archive through DatabaseResolver with a password from the memory cache, reads the
 * extracted file through a SQLite context, saves tenant identifiers, companies and locations
 * first, then every tenant entity type, and then puts back the companies' and locations' address
 * links. A static flag checked under a lock stops a second transfer from starting while one is in
 * progress. On success it marks the data as up to date, turns data sync on, and asks the cloud to
 * clear the location's setup code.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.ImportExport;
using ZaldaTix.Shared.Contract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Local.API.Services;

namespace ZaldaTix.Local.API.Services
{
    public class DataTransferService : IDataTransferService
    {
        private readonly IServiceProvider _serviceProvider;
        private IMemoryCache _cache { get; set; }

        /// <summary>
        /// Static, so the guard covers every instance of the service rather than only the one that
        /// began the transfer.
        /// </summary>
        static bool isSeeding { get; set; }
        private static readonly object __seedingLock = new object();

        private readonly string _setupContractCacheName = "APP_SETUP_DATA";
        
        public DataTransferService(IServiceProvider serviceProvider, IMemoryCache cache)
        {
            _cache = cache;
            _serviceProvider = serviceProvider;
        }
      
        /// <summary>
        /// Detaches every entry the context tracks, so later saves ignore those objects without
        /// deleting any rows.
        /// </summary>
        internal void ClearChangeTracker(DefaultDbContext dbContext)
        {
            foreach (var e in dbContext.ChangeTracker.Entries())
            {
                e.State = EntityState.Detached;
            }
        }
      
        public async Task<bool> TransferDatabase(Stream zipFile,  DbExportReady dbExportReady)
        {
            Console.WriteLine("Seeding downloaded database");
            // The check and the set happen together under the lock, so two callers can't both see
            // false and both start; the second one returns false instead of waiting.
            lock (__seedingLock)
            {
                if (isSeeding)
                {
                    return false;
                }

                isSeeding = true;
            }
            try
            {
                using (var scope = _serviceProvider.CreateScope())
                {
                    using (var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>())
                    {
                        // When nothing is cached under this key, a fixed built-in password is used
                        // instead.
                        var hasSearched = _cache.TryGetValue("ExtractPassword", out string password);

                        if (!hasSearched)
                        {
                            password = "<extract-password>";
                        }

                        var databaseResolver = new DatabaseResolver(password, zipFile, dbExportReady);
                        // An unreadable archive stops the transfer before anything is written
                        // locally, and the catch clears the flag.
                        if (!databaseResolver.IsValidData)
                        {
                            throw new Exception("File is invalid");
                        }

                        // The context is built by hand because the file path is known only after
                        // DatabaseResolver has extracted the archive.
                        var cloudDbContext = GetContext(databaseResolver);
                        var entityLookup = new EntityLookup();
                        var tenantEntityTypes = entityLookup.GetAllTenantEntitiyTypesSortByDependency();

                        // Rows are read untracked, so the local context can take these same
                        // objects and insert them as new entities.
                        var tenantIdentifiers = await cloudDbContext.TenantIdentifiers.AsNoTracking().ToListAsync(); ;
                        var companies = await cloudDbContext.Companies.AsNoTracking().ToListAsync();
                        var locations = await cloudDbContext.Locations.AsNoTracking().ToListAsync();

                        // Address links are set to null so companies and locations can be saved
                        // before any address rows exist locally; they are put back after the
                        // tenant entities are saved.
                        companies.ForEach(i =>
                        {
                            i.AddressID = null;
                            dbContext.Companies.Add(i);
                        });
                        locations.ForEach(i =>
                        {
                            i.AddressID = null;
                            dbContext.Locations.Add(i);
                        });

                        dbContext.TenantIdentifiers.AddRange(tenantIdentifiers);
                        // This first save commits the root rows, so tenant entities that refer to
                        // companies, locations or tenant identifiers find them already in place.
                        await dbContext.SaveChangesAsyncWithoutDataSync(true);
                        foreach (var type in tenantEntityTypes)
                        {
                            // Each set is read synchronously and fully into memory, then queued in
                            // the order the lookup returned the types; the single save follows the
                            // loop.
                            var entities = cloudDbContext.Set(type).AsNoTracking().ToList();
                            await dbContext.AddRangeAsync(entities);
                        }

                        await dbContext.SaveChangesAsyncWithoutDataSync(true);

                        // Transfer physical address back
                        var realCompanies = await cloudDbContext.Companies.ToListAsync();
                        var realLocations = await cloudDbContext.Locations.ToListAsync();

                        // The source is read again, this time with tracking, because the earlier
                        // lists had their AddressID set to null. The local context still tracks
                        // those earlier objects, so setting the value on them is written by the
                        // next save. For example, a location with address X in the source is saved
                        // with null at first and then updated to X. Null addresses and rows
                        // missing from the list are skipped.
                        realCompanies.ForEach(i => {
                            var cp = companies.FirstOrDefault(j => j.CompanyID == i.CompanyID);
                            if (cp != null)
                            {
                                if (i.AddressID != null)
                                {
                                    cp.AddressID = i.AddressID;
                                }
                            }
                        });
                        realLocations.ForEach(i => {
                            var lc = locations.FirstOrDefault(j => j.LocationID == i.LocationID);
                            if (lc != null)
                            {
                                if (i.AddressID != null)
                                {
                                    lc.AddressID = i.AddressID;
                                }

                            }
                        });
                        await dbContext.SaveChangesAsyncWithoutDataSync(true);

                        // Reached only after all three saves have succeeded.
                        databaseResolver.DeleteDatabase();

                        AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.UpToDate });
                        AppSettingUpdater.SetDataSyncEnable(true);

                        // The flag is cleared before the cloud call, so another transfer can start
                        // while that call is in progress.
                        isSeeding = false;
                        Console.WriteLine("Sync Database with cloud complete");

                        // Get returns null when the entry is absent, so the setup contract must
                        // already be cached under this name, or building the URL below throws.
                        var setupContract = _cache.Get<AppSetupContract>(_setupContractCacheName);
                        var httpClient = scope.ServiceProvider.GetRequiredService<ICloudHttpClient>();
                        await httpClient.GetAsync<bool>($"api/setupCode/ClearCompleteSetupCode?locationSetupID={setupContract.LocationSetupID}");
                        return true;
                    }
                }

            }
            catch
            {
                // Clearing the flag here lets a later call try again after any failure, including
                // one in the cloud call after the local data is already saved.
                isSeeding = false;
                throw;
            }
        }

        private DataTransferDbContext GetContext(IDatabaseResolver databaseResolver)
        {
            var connectionString = "Data Source=" + databaseResolver.DatabaseFullPath + ";Foreign Keys=False";
            var optionsBuilder = new DbContextOptionsBuilder<DataTransferDbContext>();
            optionsBuilder.UseSqlite(connectionString);
            return new DataTransferDbContext(optionsBuilder.Options, databaseResolver);
        }
    }
}
