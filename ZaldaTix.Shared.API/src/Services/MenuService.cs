/*
 * Manages menus and their item links through an EF Core context: it creates, reads, updates and
 * soft-deletes them, and builds summaries. Menus are either user-defined, which own explicit
 * MenuItem rows, or not, in which case only their item background colour can change and their
 * summaries cover every sellable active item. DeleteMany and the user-defined branch of Update run
 * in a database transaction, so menu and item changes commit together or roll back together.
 * Update loads rows untracked and then attaches them with explicit states.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class MenuService : IMenuService
    {
        DefaultDbContext db;
        public MenuService(DefaultDbContext db)
        {
            this.db = db;
        }

        public Task Create(MenuContract data)
        {
            var model = data.MapToModel<Menu>();
            // Every menu created here is flagged user-defined, whatever the contract says, so
            // DeleteMany and the full Update branch can later act on it.
            model.IsUserDefinedMenu = true;
            db.Menus.Add(model);
            return db.SaveChangesAsync();
        }

        public async Task DeleteMany(Guid[] ids)
        {
            using (var transaction = await db.Database.BeginTransactionAsync())
            {
                try
                {
                    // Only user-defined menus match, so unknown ids and other menus are silently
                    // skipped. If nothing matches, the method returns before saving and the
                    // transaction is disposed without a commit.
                    var menus = await db.Menus.Where(m => ids.Contains(m.MenuID) && m.IsUserDefinedMenu).ToListAsync();
                    if (menus.Count == 0)
                        return;
                    // SoftDelete is called on tracked entities, so SaveChangesAsync writes updates
                    // instead of removing rows. The items of the deleted menus are soft-deleted in
                    // the same save.
                    menus.ForEach(m => m.SoftDelete());
                    var menuIds = menus.Select(m => m.MenuID).ToList();
                    var menuItems = await db.MenuItems.Where(mi => menuIds.Contains(mi.MenuID)).ToListAsync();
                    menuItems.ForEach(mi => mi.SoftDelete());
                    await db.SaveChangesAsync();
                    await transaction.CommitAsync();
                }
                catch (Exception e)
                {
                    // The rollback undoes any partial save before the exception goes back to the
                    // caller.
                    await transaction.RollbackAsync();
                    throw e;
                }
            }
        }

        public async Task<MenuContract> One(Guid id)
        {
            var menu = await db.Menus
                .Include(m => m.MenuItems)
                .AsNoTracking()
                .Where(m => m.MenuID == id)
                .FirstOrDefaultAsync();

            return menu == null ? null : menu.MapToContract<MenuContract>();
        }

        public async Task Update(Guid id, MenuContract data)
        {
            // The menu is read untracked so it can be attached later with an explicit Modified
            // state.
            var existingMenu = await db.Menus.AsNoTracking().FirstOrDefaultAsync(m => m.MenuID == id);
            if (existingMenu == null)
                return;
            //--For not user defined menu, update menu's DefaultMenueBGcolor only
            if (!existingMenu.IsUserDefinedMenu)
            {
                existingMenu.DefaultMenuItemBGColor = data.DefaultMenuItemBGColor;
                // Attaching with the Modified state marks every column as changed, so all loaded
                // values are written back and only the colour differs.
                db.Attach(existingMenu).State = EntityState.Modified;
                await db.SaveChangesAsync();
                return;
            }
            //--For user defined menu, update all fields including menu items
            {
                //menu
                data.IsUserDefinedMenu = true;
                //menuitems
                var updateMenuItems = data.MenuItems;
                // The item list is reconciled separately below, so it is held aside and cleared on
                // data before the menu fields are mapped onto existingMenu.
                data.MenuItems = null;
                //update
                using (var transaction = await db.Database.BeginTransactionAsync())
                {
                    try
                    {
                        //update menu
                        data.MapToModel(existingMenu);

                        //update menu items
                        var currentMenuItems = db.MenuItems.Where(mi => mi.MenuID == id).AsNoTracking().ToDictionary(mi => mi.ItemID);

                        // Requested items already linked are removed from the dictionary, and new
                        // ones are added. For example, with current {A,B} and requested {B,C}, C
                        // is added, B is dropped from the dictionary, and A is left for
                        // soft-deletion.
                        foreach (var item in updateMenuItems)
                        {
                            if (!currentMenuItems.ContainsKey(item.ItemID))
                            {
                                MenuItem mi = new MenuItem { MenuID = id, ItemID = item.ItemID };
                                db.Attach(mi).State = EntityState.Added;
                            }
                            else
                            {
                                currentMenuItems.Remove(item.ItemID);
                            }
                        }

                        // Whatever remains was linked before but not requested, so it is
                        // soft-deleted, not removed.
                        foreach (var item in currentMenuItems.Values)
                        {
                            item.SoftDelete();
                            db.Attach(item).State = EntityState.Modified;
                        }

                        db.Attach(existingMenu).State = EntityState.Modified;

                        await db.SaveChangesAsync();
                        await transaction.CommitAsync();
                    }
                    catch (Exception e)
                    {
                        await transaction.RollbackAsync();
                        throw e;
                    }
                }
            }
        }

        public Task<List<MenuItemContract>> GetMenuItems()
        {
            return db.MenuItems.SelectTo<MenuItem, MenuItemContract>().AsNoTracking().ToListAsync();
        }

        public async Task<List<MenuSummaryModel>> AllSummary()
        {
            var menus = await db.Menus
                .Include(m => m.MenuItems).ThenInclude(mi => mi.Item).ThenInclude(i => i.Category)
                .AsNoTracking()
                .ToListAsync();

            // This total stands in for ItemCount on menus that are not user-defined.
            var allProductCounts = await db.Items.Where(i => i.IsSellable && i.IsActive).CountAsync();
            // Items without a category are grouped under the literal "Uncategories". The names are
            // distinct and sorted, and this list is reused for every menu that is not
            // user-defined.
            var allCategories = await db.Items
                .Include(i => i.Category)
                .Where(i => i.IsSellable && i.IsActive)
                .Select(i => i.CategoryID != null? i.Category.Name : "Uncategories")
                .Distinct()
                .OrderBy(e => e)
                .ToListAsync();

            // User-defined menus are summarised from their own loaded item links, using the same
            // "Uncategories" fallback. Other menus get the shared totals.
            return menus.Select(m =>
                new MenuSummaryModel
                {
                    MenuID = m.MenuID,
                    Name = m.Name,
                    DefaultBGColor = m.DefaultMenuItemBGColor,
                    ItemCount = m.IsUserDefinedMenu ? m.MenuItems.Count : allProductCounts,
                    ItemCategories = m.IsUserDefinedMenu ?  m.MenuItems.Select(mi => mi.Item.Category?.Name ?? "Uncategories").Distinct().OrderBy(e => e).ToList() : allCategories,
                    IsUserDefinedMenu = m.IsUserDefinedMenu,
                }).ToList();
        }

        public Task<List<MenuContract>> All()
        {
            return db.Menus.SelectTo<Menu, MenuContract>().ToListAsync();
        }

        public Task<List<MenuSlimModel>> AllSlim()
        {
            return db.Menus.SelectTo<Menu, MenuSlimModel>().ToListAsync();
        }
    }
}
