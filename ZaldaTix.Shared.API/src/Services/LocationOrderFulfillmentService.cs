/*
 * Manages the order fulfillment types of a location directly on the DbContext. Each write saves at
 * once, except SetActive when saveChange is false. Reads project rows straight into contracts
 * inside the query. GetFromLocation first resolves the location to a tenant identifier and then
 * filters by it. Update applies the IsActive flags of a batch of contracts in one save.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace ZaldaTix.Shared.API.Services
{
    public class LocationOrderFulfillmentService : ILocationOrderFulfillmentService
    {
        private readonly DefaultDbContext _dbContext;

        public LocationOrderFulfillmentService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        public async Task<LocationOrderFulfillmentTypeContract> Create(LocationOrderFulfillmentTypeContract contract)
        {
            // The entity is mapped back after SaveChangesAsync, so the returned contract reflects
            // the row as saved.
            var data = contract.MapToModel<LocationOrderFulfillmentType>();
            _dbContext.LocationOrderFulfillmentTypes.Add(data);
            await _dbContext.SaveChangesAsync();
            return data.MapToContract<LocationOrderFulfillmentTypeContract>();
        }

        public async Task Delete(Guid id)
        {
            var data = await _dbContext.LocationOrderFulfillmentTypes
                                       .Where(i => i.LocationOrderFulfillmentTypeID == id)
                                       .FirstOrDefaultAsync();
            // An unknown id is a silent no-op. The row is passed to SoftDelete instead of being
            // removed from the set.
            if (data == null) return;
            data.SoftDelete();
            await _dbContext.SaveChangesAsync();
        }

        public async Task<List<LocationOrderFulfillmentTypeContract>> Get()
        {
            // No filter is applied, so the rows of every tenant are returned.
            return await _dbContext.LocationOrderFulfillmentTypes
                                   .SelectTo<LocationOrderFulfillmentType, LocationOrderFulfillmentTypeContract>()
                                   .ToListAsync();
        }

        public async Task<List<LocationOrderFulfillmentTypeContract>> GetFromLocation(Guid locationID)
        {
            //Get TenantIdentifier
            var tenantIdentifier = await _dbContext.TenantIdentifiers
                                                   .Where(i => i.LocationID == locationID)
                                                   .FirstOrDefaultAsync();
            // A location without a tenant identifier yields an empty list. If several exist, only
            // the first is used.
            if (tenantIdentifier == null) return new List<LocationOrderFulfillmentTypeContract>();
            return await _dbContext.LocationOrderFulfillmentTypes
                                   .Where(i => i.TenantIdentifierID == tenantIdentifier.TenantIdentifierID)
                                   .SelectTo<LocationOrderFulfillmentType, LocationOrderFulfillmentTypeContract>()
                                   .ToListAsync();
        }
        /// <summary>
        /// Change status of a LocationOrderFulfillment
        /// </summary>
        public async Task SetActive(Guid id, bool status, bool saveChange = true)
        {
            var data = await _dbContext.LocationOrderFulfillmentTypes
                                 .Where(i => i.LocationOrderFulfillmentTypeID == id)
                                 .FirstOrDefaultAsync();
            if (data != null)
            {
                data.IsActive = status;
                // With saveChange false, the change stays tracked on the shared context until the
                // caller's own SaveChangesAsync commits it together with other edits.
                if (saveChange)
                {
                    await _dbContext.SaveChangesAsync();
                }
            }
        }
        public async Task Update(LocationOrderFulfillmentTypeContract[] contracts)
        {
            // Only the id and IsActive of each contract are used; their other fields are ignored.
            var dataList = contracts.ToList()
                                    .Select(i => new { id = i.LocationOrderFulfillmentTypeID, value = i.IsActive })
                                    .ToList();
            var ids = dataList.Select(i => i.id).ToList();
            (await _dbContext.LocationOrderFulfillmentTypes
                       .Where(i => ids.Contains(i.LocationOrderFulfillmentTypeID))
                       .ToListAsync())
                       .ForEach(i =>
                        {
                            // With duplicate ids, the first contract wins. For example,
                            // [{A,true},{A,false}] leaves A active. Ids with no stored row are
                            // skipped because only loaded rows are visited.
                            var data = dataList.FirstOrDefault(j => j.id == i.LocationOrderFulfillmentTypeID);
                            i.IsActive = data.value;
                        });
            // One save commits all the flag changes together.
            await _dbContext.SaveChangesAsync();
        }
    }
}
