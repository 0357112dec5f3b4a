/*
 * Declares menu reads at three levels of detail (full contracts, slim models and summary models),
 * a single fetch by id, create, update, bulk delete and a menu item listing.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    public interface IMenuService
    {
        Task<List<MenuContract>> All();
        Task<List<MenuSlimModel>> AllSlim();
        Task<List<MenuSummaryModel>> AllSummary();
        Task<MenuContract> One(Guid id);
        Task Create(MenuContract data);
        Task Update(Guid id, MenuContract data);
        Task DeleteMany(Guid[] ids);
        Task<List<MenuItemContract>> GetMenuItems();
    }
}
