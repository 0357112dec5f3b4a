/*
 * Stores and queries Address rows and links new addresses to customers, vendors, employees or
 * locations. Plain address operations go through the DataRepositoryBase helpers, while linking and
 * the location search use the same DefaultDbContext directly, so both paths share one context. New
 * addresses must arrive with an empty AddressID, and updates and deletes work by key.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class AddressService : DataRepositoryBase<Address>, IAddressService
    {
        /// <summary>
        /// The same context instance given to the base class, kept for queries on the link sets and
        /// Locations.
        /// </summary>
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        public AddressService(DefaultDbContext dbContext, ILogService logService) : base(dbContext, e => e.Addresses, e => e.AddressID, (e, id) => e.AddressID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
        }

        public async Task<int> CreateAddressAsync(AddressContract contract)
        {
            // A non-empty id would mean an existing address, so creation is refused before
            // anything is mapped.
            if (contract.AddressID != Guid.Empty)
            {
                throw new InvalidActionException("Expect new Address without an existing identifier");
            }

            var address = new Address();
            contract.MapToModel(address);
            return await base.CreateEntityAsync(address);
        }

        public async Task<int> DeleteAddressAsync(AddressContract model)
        {
            // Only the key is filled in; this stub exists solely to identify the row handed to the
            // base delete.
            var address = new Address
            {
                AddressID = model.AddressID
            };

            return await base.DeleteEntitiesAsync(new Address[] { address });
        }

        public async Task<int> DeleteAddressAsync(Guid ID)
        {
            return await base.DeleteEntitiesAsync(new Guid[] { ID });
        }

        public async Task<AddressContract> GetAddressAsync(Guid ID)
        {
            return await GetEntityAsync<AddressContract>(ID);
        }

        public async Task<IList<AddressContract>> GetAddressesAsync(DataRequest<Address> request)
        {
            return await GetEntitiesAsync<AddressContract>(request);
        }

        public async Task<int> GetAddressesCountAsync(DataRequest<Address> request)
        {
            return await base.GetEntitiesCountAsync(request);
        }

        public async Task<int> UpdateAddressAsync(AddressContract contract)
        {
            // An empty id skips the lookup, so both an empty id and an unknown id end with 0 and
            // no save.
            Address address = contract.AddressID != Guid.Empty ?
                await GetEntityAsync(contract.AddressID) : null;

            if (address != null)
            {
                contract.MapToModel(address);
                return await base.UpdateEntityAsync(address);
            }

            return 0;
        }

        public async Task InsertEntityAddress(Guid entityId, AddressContract addressContract, AddressEntityType entityType)
        {

            if (addressContract.AddressID != Guid.Empty)
            {
                throw new InvalidActionException("Expect new Address without an existing identifier");
            }

            var address = new Address();
            addressContract.MapToModel(address);
            // The key is set here because the address is saved through a link entity or a
            // location, not through the base create helper.
            address.AddressID = Guid.NewGuid();

            // An entityType outside these four cases adds nothing, so the save that follows writes
            // no changes.
            switch (entityType)
            {
                case AddressEntityType.Customer:
                    _dbContext.CustomerAddresses.Add(new CustomerAddress { Address = address, CustomerID = entityId });
                    break;
                case AddressEntityType.Vendor:
                    _dbContext.VendorAddresses.Add(new VendorAddress { Address = address, VendorID = entityId });
                    break;
                case AddressEntityType.Employee:
                    _dbContext.EmployeeAddresses.Add(new EmployeeAddress { Address = address, EmployeeID = entityId });
                    break;
                case AddressEntityType.Location:
                    var location = _dbContext.Locations.Find(entityId);
                    // If no location has this id, the address is never attached to the context and
                    // nothing is stored.
                    if (location != null)
                    {
                        location.Address = address;
                    }
                    break;
            }
            await _dbContext.SaveChangesAsync();
        }

        public IList<AddressContract> GetSearchAddressesWithLocations(DataRequest<Address> request, Guid locationId)
        {
            // Starts from the locations with this id and projects each to its address, so only
            // addresses linked to that location can match.
            IQueryable<Address> query = _dbContext.Locations.Include(a => a.Address)
                .Where(a => a.LocationID == locationId).Select(a => a.Address).AsQueryable();

            if (request.Where != null)
            {
                query = query.Where(request.Where);
            }

            if (request.OrderBy != null)
            {
                query = query.OrderBy(request.OrderBy);
            }

            // OrderByDescending starts a new ordering, so when both are set the descending key
            // replaces the ascending one as the primary sort.
            if (request.OrderByDesc != null)
            {
                query = query.OrderByDescending(request.OrderByDesc);
            }

            // Skip is applied before Take; with Skip 20 and Take 10 the list holds the 21st to
            // 30th matching addresses.
            if (request.Skip != null)
            {
                query = query.Skip(request.Skip.Value);
            }

            if (request.Take != null)
            {
                query = query.Take(request.Take.Value);
            }

            return query.MapToContracts<AddressContract>().ToList();
        }

        public async Task<IList<AddressContract>> GetSearchAddressesAsync(DataRequest<Address> request)
        {
            // Loads the entities first and maps them to contracts in memory after the query has
            // run.
            var entities = await GetEntitiesAsync(request);
            return entities.MapToContracts<AddressContract>().ToList();
        }

        public async Task<int> GetSearchAddressesCountAsync(DataRequest<Address> request)
        {
            return await base.GetEntitiesCountAsync(request);
        }

        public async Task DeleteAddressMany(List<Guid> IDs)
        {
           // Copies the list into an array to reach the id-based base delete.
           await base.DeleteEntitiesAsync(IDs.ToArray());
        }
    }
}
