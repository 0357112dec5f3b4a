using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{

    /// <summary>
    /// Repository over LocationItems keyed by LocationItemID. Rows are looked up by ItemID through
    /// the context.
    /// </summary>
    public class LocationItemService : DataRepositoryBase<LocationItem>, ILocationItemService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        public LocationItemService(DefaultDbContext dbContext,
            ILogService logService)
            : base(dbContext, (e) => { return e.LocationItems; }, (e) => { return e.LocationItemID; }, (e, id) => { e.LocationItemID = id; })
        {
            _dbContext = dbContext;
            _logService = logService;
        }
        public async Task<int> UpdateAvailableInPOS(List<UpdateIsActiveContract> updateData)
        {
            // Sets IsAvailableForSelection from IsActive. Returns the sum of the base update and
            // create results over the list, so an empty list returns 0. Each item is awaited in
            // turn because a DbContext must not run operations concurrently.
            int success = 0;
            foreach (var item in updateData)
            {
                var storedModel = _dbContext.LocationItems.FirstOrDefault(a => a.ItemID == item.Id);
                if (storedModel != null)
                {
                    storedModel.IsAvailableForSelection = item.IsActive;
                    success += await UpdateEntityAsync(storedModel);
                }
                else
                {
                    // When no row matches the ItemID, a new row is created carrying that ItemID
                    // and the flag.
                    var newModel = new LocationItem()
                    {
                        ItemID = item.Id,
                        IsAvailableForSelection = item.IsActive
                    };
                    success += await CreateEntityAsync(newModel);
                }
            }
            return success;
        }
        public async Task<int> UpdateAvailableInOnline(List<UpdateIsActiveContract> updateData)
        {
            // Same flow as UpdateAvailableInPOS for IsAvailableInOnlineMenu: a matching row goes
            // through UpdateEntityAsync, otherwise a row with the ItemID and the flag is created.
            int success = 0;
            foreach (var item in updateData)
            {
                var storedModel = _dbContext.LocationItems.FirstOrDefault(a => a.ItemID == item.Id);
                if (storedModel != null)
                {
                    storedModel.IsAvailableInOnlineMenu = item.IsActive;
                    success += await UpdateEntityAsync(storedModel);
                }
                else
                {
                    var newModel = new LocationItem()
                    {
                        ItemID = item.Id,
                        IsAvailableInOnlineMenu = item.IsActive
                    };
                    success += await CreateEntityAsync(newModel);
                }
            }
            return success;
        }
    }
}
