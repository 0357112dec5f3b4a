/*
 * Creates a location locally. The contract is copied into a new Location, stored through the
 * DataRepositoryBase helper, and then paired with a TenantIdentifier that holds both the company
 * ID and the new location ID.
 */
using System;
using System.Threading.Tasks;
using MapperExtensions = ZaldaTix.Shared.Contract.MapperExtensions;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Shared.API.Services;

namespace ZaldaTix.Local.API.Services
{
    public class LocalLocationService : DataRepositoryBase<Location>, ILocalLocationService
    {
        private readonly DefaultDbContext _dbContext;

        /// <summary>
        /// The base class is given the Locations set selector and the key getter and setter used by
        /// CreateEntityAsync.
        /// </summary>
        public LocalLocationService(DefaultDbContext dbContext) : base(dbContext, e => e.Locations, e => e.LocationID, (e, id) => e.LocationID = id)
        {
            _dbContext = dbContext;
        }
        public async Task<LocationContract> Create(LocationContract contract)
        {
            var newLocation = new Location();
            // This overload copies the contract's values into the existing instance rather than
            // returning a new object.
            MapperExtensions.MapToModel(contract, newLocation);
            await CreateEntityAsync(newLocation);
            // create new tenant identifier because it also tenant
            var newTenant = new TenantIdentifier { CompanyID = newLocation.CompanyID, LocationID = newLocation.LocationID };
            _dbContext.TenantIdentifiers.Add(newTenant);
            _dbContext.SaveChanges();
            return MapperExtensions.MapToContract<LocationContract>(newLocation);
        }


    }
}
