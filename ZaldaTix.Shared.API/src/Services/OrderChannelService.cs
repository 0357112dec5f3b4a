/*
 * Lists every order channel as contracts, reading through the injected DefaultDbContext.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Contract;

namespace ZaldaTix.Shared.API.Services
{
    public class OrderChannelService : IOrderChannelService
    {
        private DefaultDbContext db;
        public OrderChannelService(DefaultDbContext dbContext)
        {
            db = dbContext;
        }

        public Task<List<OrderChannelContract>> All()
        {
            // AsNoTracking keeps the loaded rows out of the change tracker, and ToListAsync runs
            // the query asynchronously.
            return db.OrderChannels.AsNoTracking().SelectTo<OrderChannel, OrderChannelContract>().ToListAsync();
        }
    }
}
