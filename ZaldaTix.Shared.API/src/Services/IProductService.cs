/*
 * Declares product management. It reads a product by id as an ItemContract, fetches sellable items
 * and slims through SearchProductRequest, and handles create, update and deletes. It also changes
 * flags and order channels and returns a combined POS item model.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IProductService
    {

        Task<ItemContract> Get(Guid id);
        Task<List<ProductContract>> GetSellableItems(SearchProductRequest searchProductRequest);
        Task<List<ProductSlimModel>> GetProductSlims(SearchProductRequest searchProductRequest);
        Task Create(ItemContract data);
        Task Update(Guid id, ItemContract data);
        Task Delete(Guid id);
        Task DeleteMany(Guid[] ids);

        /// <summary>
        /// The flag to change is named by a string.
        /// </summary>
        Task UpdateFlag(Guid id, string flagName, bool newValue);

        /// <summary>
        /// Takes a list of int order channel ids.
        /// </summary>
        Task UpdateOrderChannel(Guid id, List<int> newOrderChannelIds);
        Task<POSCombinedModel> GetPOSItems();
    }
}
