using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class ReceiptService : IReceiptService
    {
        private readonly DefaultDbContext _dbContext;

        public ReceiptService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// Loads, untracked, what PrintingProvider reads: the order with its lines and their items,
        /// each line's modifiers with their options and the options' items, and the payments.
        /// </summary>
        public async Task<Receipt> GetFullReceipt(Guid receiptId)
        {
            var receipt = await _dbContext.Receipts
                .Include(r => r.Order)
                    .ThenInclude(o => o.OrderLines)
                        .ThenInclude(l => l.Item)
                .Include(r => r.Order)
                    .ThenInclude(o => o.OrderLines)
                        .ThenInclude(l => l.OrderLineModifiers)
                            .ThenInclude(m => m.ModifierOption)
                                .ThenInclude(m => m.Item)
                .Include(r => r.Payments)
                .AsNoTracking()
                .FirstOrDefaultAsync(r => r.ReceiptID == receiptId);
            if (receipt == null)
            {
                throw new NotFoundException("Receipt not found.");
            }
            return receipt;
        }
    }
}
