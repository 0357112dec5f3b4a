/*
 * Manages location records for a multi-tenant system: creating a location with its own tenant
 * identifier and AES key material, soft-deleting, reading, searching through the repository base,
 * and updating a location together with its address. Create stores the location first, then its
 * tenant identifier row. Only after that does it either copy another location's tenant data
 * through DuplicateLocationData or seed defaults through the initializer, because both steps look
 * up the new location's tenant row. GetLocationCurrentUser uses the caller's tenant identifier to
 * decide whether to return every location of the company or only the caller's own. Every method
 * works through the one injected DefaultDbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System.Security.Cryptography;
using System.Reflection;
using System.ComponentModel.DataAnnotations;

namespace ZaldaTix.Shared.API.Services
{
    public class LocationService : DataRepositoryBase<Location>, ILocationService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;
        private readonly IDefaultDbContextInitializer _dbContextInitializer;
        private readonly IUserService _userService;
        private readonly IAddressService _addressService;
        private readonly ILocationOrderFulfillmentService _locationOrderFulfilmentService;

        /// <summary>
        /// The base repository receives the Locations set plus a getter and setter for LocationID,
        /// so it can read and assign the key without knowing the entity type.
        /// </summary>
        public LocationService(DefaultDbContext dbContext, ILogService logService, IUserService userService, ILocationOrderFulfillmentService locationOrderFulfilmentService, IAddressService addressService, IDefaultDbContextInitializer defaultDbContextInitializer)
            : base(dbContext, e => e.Locations, e => e.LocationID, (e, id) => e.LocationID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
            _userService = userService;
            _locationOrderFulfilmentService= locationOrderFulfilmentService;
            _addressService = addressService;
            _dbContextInitializer = defaultDbContextInitializer;
        }

        public async Task<int> Create(LocationContract contract, string subDomain, bool duplicate = false, Guid? dupLocationID = null)
        {
            // The subdomain check lowers both sides, so "Shop" clashes with an existing "shop" and
            // the create is rejected before anything is written.
            var subDomainExists = await _dbContext.TenantIdentifiers.AnyAsync(i => i.SubDomain.ToLower() == subDomain.ToLower());  
            if (subDomainExists)
            {
                throw new InvalidActionException("subdomain is exist.");
            }

            // A new key and IV are generated for every location and stored as Base64 text. With
            // the default 256-bit key and 16-byte IV, that gives 44 and 24 characters.
            var aes = Aes.Create();
            aes.GenerateKey();
            aes.GenerateIV();

            var newLocation = new Location()
            {
                EncryptionKey = Convert.ToBase64String(aes.Key),
                EncryptionIV = Convert.ToBase64String(aes.IV)
            };
            // The contract is mapped onto the entity after the key fields are set. The entity is
            // then saved, so LocationID and CompanyID exist when the tenant identifier is built.
            contract.MapToModel(newLocation);
            await CreateEntityAsync(newLocation);

            var tenantIdentifier = new TenantIdentifier
            {
                CompanyID = newLocation.CompanyID,
                LocationID = newLocation.LocationID,
                SubDomain = subDomain
            };

            _dbContext.TenantIdentifiers.Add(tenantIdentifier);
            newLocation.TenantIdentifierID = tenantIdentifier.TenantIdentifierID;
            // A single save writes the tenant identifier row and the location's link to it.
            await _dbContext.SaveChangesAsync();

            // Copying happens only when the flag is set and a source ID is given. For example,
            // duplicate=true with a null ID falls through to default seeding.
            if(duplicate && dupLocationID != null)
            {
                await DuplicateLocationData(dupLocationID == null ? default : (Guid)dupLocationID, newLocation.LocationID);
            }
            else
            {
                await _dbContextInitializer.SeedInitialLocation(newLocation.CompanyID, newLocation.LocationID);
            }

            // The method returns 1 whenever it finishes without throwing, whichever branch ran.
            return 1;
        }

        /// <summary>
        /// The location is found with a synchronous lookup and soft-deleted rather than removed.
        /// The result is the saved row count, or 0 when no location has that ID.
        /// </summary>
        public Task<int> Delete(Guid id)
        {
            var location = _dbContext.Locations.FirstOrDefault(i => i.LocationID == id);
            if (location != null)
            {
                location.SoftDelete();
                return _dbContext.SaveChangesAsync();
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// IDs that match no location are ignored. An empty array leads to a save with nothing
        /// pending.
        /// </summary>
        public async Task<int> DeleteMany(Guid[] ids)
        {
            var locations = await _dbContext.Locations.Where(i => ids.Contains(i.LocationID)).ToListAsync();
            locations.ForEach(i => i.SoftDelete());

            return await _dbContext.SaveChangesAsync();
        }

        public async Task<LocationContract> Get(Guid id)
        {
            // The query projects to the contract before filtering on LocationID, and returns null
            // when nothing matches.
            return await _dbContext.Locations.SelectTo<Location, LocationContract>().FirstOrDefaultAsync(i => i.LocationID == id);
        }

        public async Task<IList<LocationContract>> Search(DataRequest<Location> request)
        {
            return await GetEntitiesAsync<LocationContract>(request);
        }

        public async Task<int> SearchCount(DataRequest<Location> request)
        {
            return await GetEntitiesCountAsync(request);
        }

        /// <summary>
        /// Returns 0 when the location does not exist. Otherwise it returns the result of
        /// UpdateEntityAsync.
        /// </summary>
        public async Task<int> Update(Guid id, LocationContract contract)
        {
            var location = await _dbContext.Locations.FirstOrDefaultAsync(i => i.LocationID == id);
            if (location == null)
            {
                return 0;
            }
            // CompanyID and AddressID are taken from the stored row, so mapping the contract
            // cannot move the location to another company or address.
            contract.CompanyID = location.CompanyID;
            contract.AddressID = location.AddressID;
            if(contract.Address != null)
            {
                var address = contract.Address;
                // The address update is pinned to the location's existing AddressID. Guid.Empty is
                // used when the location has none.
                address.AddressID = location.AddressID ?? Guid.Empty;
                await _addressService.UpdateAddressAsync(address);
            }

            if (location != null)
            {
                contract.MapToModel(location);
                return await UpdateEntityAsync(location);
            }

            return 0;
        }


        /// <summary>
        /// Builds the settings view for the signed-in user: the company profile plus one or more
        /// locations, each with its order fulfillment entries.
        /// </summary>
        public async Task<LocationSettingContract> GetLocationCurrentUser()
        {
            var user = await _userService.GetCurrentUser();

            var tennatIdentifier = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.TenantIdentifierID == user.TenantIdentifierID);
            var companyProfile = await _dbContext.Companies.SelectTo<Company, CompanyContract>()
                .FirstOrDefaultAsync(i => i.CompanyID == tennatIdentifier.CompanyID);

            LocationSettingContract response;
            // A tenant identifier without a LocationID belongs to a company-level user, who sees
            // all of the company's locations.
            if (tennatIdentifier.LocationID == null) // company user
            {
                var locations = new List<LocationWithFulfillment>();
                // Only tenant rows that carry a LocationID are taken, which excludes the company's
                // own identifier.
                var locationTenantIdentifiers = await _dbContext.TenantIdentifiers.Where(i => i.CompanyID == tennatIdentifier.CompanyID && i.LocationID != null).ToListAsync();
                locationTenantIdentifiers.ForEach(e => 
                {
                    // Each location and its fulfillments are fetched one after another inside
                    // ForEach. Locations that Get cannot find are left out of the list.
                    var contract = Get((Guid)e.LocationID).GetAwaiter().GetResult();
                    var fulfillments = _locationOrderFulfilmentService.GetFromLocation((Guid)e.LocationID).GetAwaiter().GetResult();
                    if (contract != null)
                    {
                        var locationWithFulfillment = new LocationWithFulfillment
                        {
                            Location = contract,
                            LocationOrderFulfillments = fulfillments
                        };
                        locations.Add(locationWithFulfillment);
                    }
                });
                response = new LocationSettingContract
                {
                    CompanyProfile = companyProfile,
                    Locations = locations,
                    IsCompanyUser = true
                };
            }
            else // location user
            {
                // A location user always gets a list of exactly one entry, built from their own
                // LocationID.
                var location = await Get((Guid)tennatIdentifier.LocationID);
                var fulfillments = await _locationOrderFulfilmentService.GetFromLocation((Guid)tennatIdentifier.LocationID);

                var locations = new List<LocationWithFulfillment>();
                locations.Add(new LocationWithFulfillment
                {
                    Location = location,
                    LocationOrderFulfillments = fulfillments
                });
                response = new LocationSettingContract
                {
                    CompanyProfile = companyProfile,
                    Locations = locations,
                    IsCompanyUser = false
                };
            }
            return response;
        }

        /// <summary>
        /// Copies every tenant-scoped row of the source location to the new location's tenant. Each
        /// copied row gets a new Guid key, and references between the copied rows are rewritten to
        /// point at those new keys.
        /// </summary>
        private async Task DuplicateLocationData(Guid duplicateLocationID, Guid newLocationID)
        {
            var dupTenant = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == duplicateLocationID);
            var newTenant = await _dbContext.TenantIdentifiers.FirstOrDefaultAsync(i => i.LocationID == newLocationID);
            // Rows of these two entity types are never copied.
            var ignoreTable = new List<Type> { typeof(Client), typeof(PosTerminal) };
            // Maps each old primary key to its replacement, across all tables processed so far.
            var guidDict = new Dictionary<Guid, Guid>();

            if(dupTenant == null || newTenant == null)
            {
                throw new InvalidActionException("Duplicate location tenant or new tenant should not be null.");
            }

            // Types are processed in dependency order, so a referenced row's new key is already in
            // guidDict when the rows that refer to it are copied.
            var entityTypes = new EntityLookup().GetAllTenantEntitiyTypesSortByDependency(DataScope.CompanyOrLocation);
            
            foreach (var entityType in entityTypes)
            {
                System.Console.WriteLine("Table: " + entityType.Name);
                if(!ignoreTable.Contains(entityType))
                {
                    // Primary keys are the Guid properties marked with KeyAttribute.
                    var pk_props = entityType.GetProperties()
                        .Where(i => Attribute.IsDefined(i, typeof(KeyAttribute)) && i.PropertyType == typeof(Guid)).ToList();

                    // Every other Guid or Guid? property, apart from those ending in
                    // TenantIdentifierID, is treated as a possible reference to a copied row.
                    var fk_props = entityType.GetProperties()
                        .Where(i => !pk_props.Contains(i)
                        && !i.Name.EndsWith("TenantIdentifierID") 
                        && (i.PropertyType == typeof(Guid) || i.PropertyType == typeof(Guid?))).ToList();

                    (await _dbContext.Set<ITenantEntity>(entityType).AsNoTracking()
                        .Where(i => i.TenantIdentifierID == dupTenant.TenantIdentifierID)
                        .ToListAsync()).ForEach(i =>
                    {
                        // Rows are loaded with AsNoTracking, so after their keys change they can
                        // be added as new rows.
                        pk_props.ForEach(pk =>
                        {
                            // For example, a row with key A gets a new key B and A→B is recorded.
                            // A later row whose reference holds A is then rewritten to B.
                            var g = (Guid)pk.GetValue(i);
                            var new_g = Guid.NewGuid();
                            guidDict.Add(g, new_g);
                            pk.SetValue(i, new_g);
                        });

                        fk_props.ForEach(fk =>
                        {
                            var fk_guid = (Guid?)fk.GetValue(i);
                            // References to rows that were not copied, such as Client or
                            // PosTerminal rows or rows outside the tenant, keep their original
                            // values.
                            if (fk_guid != null && guidDict.ContainsKey((Guid)fk_guid))
                            {
                                guidDict.TryGetValue((Guid)fk_guid, out var new_fk_g);
                                fk.SetValue(i, new_fk_g);
                            }

                        });

                        // The copy is moved to the new tenant and added as an insert.
                        i.TenantIdentifierID = newTenant.TenantIdentifierID;
                        _dbContext.Add(i);
                    });
                    // Each table is saved before the next one is processed.
                    await _dbContext.SaveChangesAsync();
                }
            }
            Console.WriteLine($"Duplicate ${dupTenant.TenantIdentifierID} to ${newTenant.TenantIdentifierID} complete");
        }
    }
}
