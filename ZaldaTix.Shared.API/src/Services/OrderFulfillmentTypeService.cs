/*
 * Returns every order fulfillment type mapped to contracts, reading through the injected
 * DefaultDbContext.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class OrderFulfillmentTypeService : IOrderFulfillmentTypeService
    {
        private readonly DefaultDbContext _dbContext;

        public OrderFulfillmentTypeService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<List<OrderFulfillmentTypeContract>> GetAll()
        {
            // The whole table is read with no filter or ordering, so the list keeps whatever order
            // the database returns.
            return await _dbContext.OrderFulfillmentTypes.
                SelectTo<OrderFulfillmentType, OrderFulfillmentTypeContract>().ToListAsync();
        }
    }
}
