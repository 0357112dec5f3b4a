/*
 * Declares ingredient management. Single reads and writes use ItemContract, while GetAll returns
 * IngredientContract items, and SetStatus sets a boolean status by id.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IIngredientService
    {
        Task<ItemContract> Get(Guid id);
        Task<List<IngredientContract>> GetAll();
        Task Create(ItemContract data);
        Task Update(Guid id, ItemContract data);
        Task Delete(Guid id);
        Task DeleteMany(Guid[] ids);

        Task SetStatus(Guid id, bool status);
    }
}
