/*
 * Declares location item category operations keyed by category id: synchronous reads, and
 * asynchronous create, update and delete. A separate update changes only the tax-inclusive flag.
 * Each write returns an int.
 */
using ZaldaTix.Shared.Contract.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    public interface ILocationItemCategoryService
    {
        IList<LocationItemCategoryContract> GetMany();
        LocationItemCategoryContract Get(System.Guid categoryId);
        Task<int> Create(LocationItemCategoryContract contract);
        Task<int> UpdateTaxInclusive(System.Guid categoryId, bool IsTaxInclusive);
        Task<int> Update(System.Guid categoryId, LocationItemCategoryContract contract);
        Task<int> Delete(System.Guid id);
        Task<int> DeleteMany(System.Guid[] ids);
    }
}
