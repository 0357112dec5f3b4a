/*
 * Declares item queries. They load a product with its modifiers or with its sellable durations,
 * and search items through DataRequest<Item>, in one case under a given parent category id.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IItemService
    {
        Task<ItemContract> GetProductAndItemModifiers(Guid id);
        Task<ItemContract> GetProductAndSellableDurations(Guid id);
        /// <summary>
        /// Checks a product against a DateTimeOffset order time and returns a bool.
        /// </summary>
        Task<bool> IsInUnsellablePeriod(Guid productId, DateTimeOffset orderDateTime);
        Task<IList<ItemContract>> SearchItemWithParentCategoryAsync(DataRequest<Item> request, Guid itemCategoryId);
        Task<IList<ItemContract>> SearchItems(DataRequest<Item> request);
    }
}
