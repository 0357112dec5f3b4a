/*
 * Declares printer management: slim listings, reads, create, update, single and batch deletes, and
 * status changes. It also covers terminal-printer assignments, a check for an available default
 * printer, and network printing contexts by id or for the current context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Providers;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Contract.Models.Slim;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.API.Services
{
    public interface IPrinterService
    {
        Task<List<PrinterSlimModel>> GetAll();
        Task<PrinterContract> Get(Guid id);
        Task<NetworkPrintingContext> GetPrintingContext(Guid id);
        /// <summary>
        /// Returns the Guid of the created printer.
        /// </summary>
        Task<Guid> Create(PrinterContract data);
        Task Update(Guid id, PrinterContract data);
        Task Delete(Guid id);
        Task DeleteMany(Guid[] ids);
        Task SetStatus(Guid id, PrinterStatus value);
        Task<List<PosTerminalPrinterContract>> GetAllTerminalPrinter();
        /// <summary>
        /// Takes a list of terminal-printer contracts to insert or update in one call.
        /// </summary>
        Task UpsertTerminalPrinter(List<PosTerminalPrinterContract> data);

        Task<bool> HasAvailableDefaultPrinter();

        /// <summary>
        /// Takes no id, unlike GetPrintingContext, yet returns the same NetworkPrintingContext
        /// type.
        /// </summary>
        Task<NetworkPrintingContext> GetCurrentPrintingContext();
    }
}
