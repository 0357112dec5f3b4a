/*
 * Serves point-of-sale terminal records through Entity Framework. It lists terminals with their
 * menu names resolved, reads and edits one terminal's menu links, soft-deletes terminals along
 * with their clients and menu links, and records the last activity. The current terminal is found
 * by matching the request's client key from ApiContext against a client's TokenKey, then taking
 * the terminal owned by that client. Each write operation changes entities and commits them with
 * one SaveChangesAsync call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using Microsoft.EntityFrameworkCore;

namespace ZaldaTix.Shared.API.Services
{
    public class PosTerminalService : IPosTerminalService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ApiContext _apiContext;

        public PosTerminalService(DefaultDbContext dbContext, ApiContext apiContext)
        {
            _dbContext = dbContext;
            _apiContext = apiContext;
        }

        public async Task<List<PosTerminalContract>> GetAllTerminals()
        {
            // Loads every menu into a dictionary keyed by MenuID, so names are looked up in memory
            // instead of joined per terminal.
            var menuMap = await _dbContext.Menus.ToDictionaryAsync(m => m.MenuID);
            return (await _dbContext.PosTerminals.AsNoTracking().Include(e => e.Client).Include(e => e.PosTerminalMenus).Include(e => e.LastActiveUser).ToListAsync()).Select(
                t =>
                {
                    var contract = t.MapToContract<PosTerminalContract>();
                    // A linked menu id with no matching menu gives an empty string in the array
                    // instead of failing.
                    contract.TerminalMenus = t.PosTerminalMenus.Select(p => menuMap.GetValueOrDefault(p.MenuID)?.Name ?? "").ToArray();
                    // Both a null DefaultMenuID and an id with no matching menu give an empty
                    // name.
                    contract.DefaultMenuName = t.DefaultMenuID == null ? "" : (menuMap.GetValueOrDefault(t.DefaultMenuID.Value)?.Name ?? "");
                    return contract;
                }
            ).ToList();
        }

        public async Task<PosTerminalMenuSlim> GetCurrentTerminalMenus()
        {
            var terminal = await GetCurrentTerminal();
            // With no matching client or terminal, callers get an empty id list and no default
            // menu instead of an error.
            if (terminal == null)
            {
                return new PosTerminalMenuSlim
                {
                    MenuIds = new List<Guid>()
                };
            }

            var menuIds = await _dbContext.PosTerminalMenus.Where(p => p.TerminalID == terminal.PosTerminalID)
                .Select(p => p.MenuID).ToListAsync();

            return new PosTerminalMenuSlim
            {
                DefaultMenuId = terminal.DefaultMenuID,
                MenuIds = menuIds
            };
        }

        public async Task<PosTerminalUpdateContract> GetUpdateTerminalContract(Guid id)
        {
            var existing = await _dbContext.PosTerminals.Include(e => e.Client).FirstOrDefaultAsync(e => e.PosTerminalID == id);
            if (existing == null)
            {
                throw new ModelInvalidException($"Not found device id {id}");
            }

            var menuIds = await _dbContext.PosTerminalMenus.Where(e => e.TerminalID == id).Select(e => e.MenuID).ToListAsync();

            // Only the Client navigation is included, so menu ids are queried separately and set
            // on the contract afterwards.
            var contract = existing.MapToContract<PosTerminalUpdateContract>();
            contract.MenuIds = menuIds;
            return contract;
        }

        public async Task UpdateTerminal(Guid id, PosTerminalUpdateContract contract)
        {
            var existing = await _dbContext.PosTerminals.FirstOrDefaultAsync(e => e.PosTerminalID == id);
            if (existing == null)
            {
                throw new ModelInvalidException($"Not found device id {id}");
            }

            // Copies the contract's fields onto the tracked entity, so the final SaveChangesAsync
            // writes them.
            contract.MapToModel(existing);

            // Holds the current links keyed by MenuID. The loop removes each id that is still
            // requested, so the links left over are the ones to drop. Example: existing {A, B} and
            // requested {B, C} adds C, keeps B and deletes A.
            var existingMenus = await _dbContext.PosTerminalMenus.AsNoTracking().Where(e => e.TerminalID == id).ToDictionaryAsync(e => e.MenuID);
            foreach (var menuId in contract.MenuIds)
            {
                if (existingMenus.ContainsKey(menuId))
                {
                    existingMenus.Remove(menuId);
                }
                else
                {
                    _dbContext.PosTerminalMenus.Add(new PosTerminalMenu()
                    {
                        TerminalID = id,
                        MenuID = menuId
                    });
                }
            }

            foreach (var posTerminalMenu in existingMenus.Values)
            {
                posTerminalMenu.SoftDelete();
                // The row was loaded without tracking, so attaching it with state Deleted makes
                // the context remove it at save time.
                _dbContext.Attach(posTerminalMenu).State = EntityState.Deleted;
            }

            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteManyTerminals(Guid[] terminalIds)
        {
            var terminals = await _dbContext.PosTerminals.Include(e => e.PosTerminalMenus).Include(e => e.Client).Where(
                e => terminalIds.Contains(e.PosTerminalID)).ToListAsync();
            // Terminal ids with no match are skipped, and an empty array changes nothing. Each
            // found terminal's client and menu links are soft-deleted along with it.
            terminals.SoftDelete();
            terminals.ForEach(t => t.Client.SoftDelete());
            terminals.ForEach(t => t.PosTerminalMenus.SoftDelete());
            await _dbContext.SaveChangesAsync();
        }

        public async Task UpdateLastAccess(Guid userId)
        {
            var terminal = await GetCurrentTerminal();
            if (terminal == null)
            {
                return;
            }

            terminal.LastActiveUserID = userId;
            // Uses the server's local time together with its offset.
            terminal.LastActive = DateTimeOffset.Now;
            await _dbContext.SaveChangesAsync();
        }

        private async Task<PosTerminal> GetCurrentTerminal()
        {
            // The client is read without tracking because only its ClientID is used. The terminal
            // is tracked so that UpdateLastAccess can save changes to it.
            var client = await _dbContext.Clients.AsNoTracking().FirstOrDefaultAsync(e => e.TokenKey == _apiContext.GetCurrentClientKey());
            if (client == null)
            {
                return null;
            }
            return await _dbContext.PosTerminals.FirstOrDefaultAsync(e => e.ClientID == client.ClientID);
        }
    }
}
