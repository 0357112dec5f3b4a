/*
 * Declares item category operations: a lite listing, DataRequest-driven search with a matching
 * count, a single get, and create, update and delete calls that each return an int. Other calls
 * load related, parent or sub categories and the items under a category.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    public interface IItemCategoryService
    {
        Task<List<ItemCategoryLiteContract>> All();
        Task<IList<ItemCategoryContract>> Search(DataRequest<ItemCategory> request);
        Task<int> SearchCount(DataRequest<ItemCategory> request);
        Task<ItemCategoryContract> Get(System.Guid id);
        Task<int> Create(ItemCategoryContract contract);
        Task<int> Update(System.Guid id, ItemCategoryContract contract);
        Task<int> Delete(System.Guid id);
        Task<int> DeleteMany(System.Guid[] ids);
        Task<List<ItemCategory>> LoadCategoryAndRelatedCategory(System.Guid id);
        Task<List<ItemCategory>> LoadParentItemCategoryGroup(System.Guid id);
        /// <summary>
        /// GetItemsInCategoryAndSubCategory and LoadSubItemCategoryGroup are synchronous, unlike
        /// the neighbouring loaders, and return data-model entities rather than contracts.
        /// </summary>
        List<Item> GetItemsInCategoryAndSubCategory(System.Guid id);
        List<ItemCategory> LoadSubItemCategoryGroup(System.Guid id);
        Task<IList<ItemCategoryContract>> GetItemCategoryAndSubCategory(DataRequest<ItemCategory> dataRequest, System.Guid parentCategoryID);
    }
}
