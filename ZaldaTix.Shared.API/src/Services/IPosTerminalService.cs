/*
 * Declares POS terminal management: listing terminals, reading an update contract, getting menus
 * for the current terminal, updating, batch deleting, and recording last access by user id.
 */
using ZaldaTix.Shared.Contract.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IPosTerminalService
    {
        Task<List<PosTerminalContract>> GetAllTerminals();

        Task<PosTerminalUpdateContract> GetUpdateTerminalContract(Guid id);

        Task<PosTerminalMenuSlim> GetCurrentTerminalMenus();

        Task UpdateTerminal(Guid id, PosTerminalUpdateContract contract);

        Task DeleteManyTerminals(Guid[] terminalIds);

        Task UpdateLastAccess(Guid userId);
    }
}
