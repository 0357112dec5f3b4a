/*
 * Manages printer records and the link between point-of-sale terminals and their default receipt
 * printers, all through one DefaultDbContext. Deletes call SoftDelete on the loaded entity instead
 * of removing it from the set. Images are resized to 250 on create and update. Terminal lookups
 * match each terminal's Client.TokenKey against the key from ApiContext to find the caller's own
 * terminal. The IP and port of that terminal's printer are then returned as a
 * NetworkPrintingContext.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Contract.Models.Slim;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using ZaldaTix.Shared.Data.DataContexts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTix.Shared.API.Providers;

namespace ZaldaTix.Shared.API.Services
{
    public class PrinterService : IPrinterService
    {
        private readonly DefaultDbContext db;
        private readonly IImageProcessor ImageProcessor;
        private readonly ApiContext apiContext;

        public PrinterService(DefaultDbContext dbContext, IImageProcessor imageProcessor, ApiContext apiContext)
        {
            db = dbContext;
            ImageProcessor = imageProcessor;
            this.apiContext = apiContext;
        }

        public async Task Delete(Guid id)
        {
            var printer = await db.Printers.FirstOrDefaultAsync(i => i.PrinterID == id);
            if (printer != null)
            {
                printer.SoftDelete();
                await db.SaveChangesAsync();
            }
        }

        /// <summary>
        /// IDs with no matching printer are skipped. Every matched printer is saved in a single
        /// SaveChangesAsync call.
        /// </summary>
        public async Task DeleteMany(Guid[] ids)
        {
            var printers = await db.Printers.Where(i => ids.Contains(i.PrinterID)).ToListAsync();
            printers.ForEach(e => e.SoftDelete());
            await db.SaveChangesAsync();
        }

        public async Task<List<PrinterSlimModel>> GetAll()
        {
            return await db.Printers.SelectTo<PrinterSlimModel>().ToListAsync();
        }

        public async Task<PrinterContract> Get(Guid id)
        {
            var data = await db.Printers.FirstOrDefaultAsync(i => i.PrinterID == id);
            return data.MapToContract<PrinterContract>();
        }

        public async Task SetStatus(Guid id, PrinterStatus value)
        {
            // An unknown id returns without error and saves nothing.
            var printer = await db.Printers.FirstOrDefaultAsync(e => e.PrinterID == id);
            if (printer == null)
            {
                return;
            }

            printer.Status = value;
            await db.SaveChangesAsync();
        }

        public async Task<Guid> Create(PrinterContract data)
        {
            var printer = data.MapToModel<Printer>();
            // Resizing runs only when an image was supplied, so printers without one are stored
            // with no image.
            if (printer.Image != null)
            {
                printer.Image = await ImageProcessor.Resize(printer.Image, 250);
            }

            // The add and save run inside an explicit transaction. Any failure rolls back and
            // rethrows the original exception to the caller.
            using var transaction = db.Database.BeginTransaction();
            try
            {
                db.Printers.Add(printer);
                await db.SaveChangesAsync();

                await transaction.CommitAsync();

                // The ID is read after SaveChangesAsync, so any key value set during the save is
                // what gets returned.
                return printer.PrinterID;
            }
            catch
            {
                await transaction.RollbackAsync();
                throw;
            }
        }

        public async Task Update(Guid id, PrinterContract data)
        {
            var printer = await db.Printers.FirstOrDefaultAsync(i => i.PrinterID == id);
            if (printer == null)
            {
                return;
            }

            data.MapToModel(printer);
            printer.Image = await ImageProcessor.Resize(printer.Image, 250);
            await db.SaveChangesAsync();
        }

        public async Task<NetworkPrintingContext> GetPrintingContext(Guid id)
        {
            var printer = await db.Printers.FirstOrDefaultAsync(e => e.PrinterID == id);
            if (printer == null)
            {
                return null;
            }

            // Port goes through Convert.ToInt32, so a stored value that cannot be converted throws
            // here rather than returning null.
            return new NetworkPrintingContext
            {
                Ip = printer.IP,
                Port = Convert.ToInt32(printer.Port)
            };
        }

        public async Task<List<PosTerminalPrinterContract>> GetAllTerminalPrinter()
        {
            // Loaded with AsNoTracking because the result is only projected into contracts. Client
            // is included because both the name and the token key come from it.
            var terminals = await db.PosTerminals.AsNoTracking().Include(e => e.Client).ToListAsync();
            var currentClientKey = apiContext.GetCurrentClientKey();

            return terminals.Select(e => new PosTerminalPrinterContract
            {
                PosTerminalID = e.PosTerminalID,
                TerminalName = e.Client.Name,
                IsCurrentTerminal = e.Client.TokenKey == currentClientKey,
                DefaultPrinterID = e.DefaultReceiptPrinterID
            }).ToList();
        }

        public async Task UpsertTerminalPrinter(List<PosTerminalPrinterContract> data)
        {
            // Terminals are tracked here, so the assignments below are written by the single save
            // at the end. Printer IDs are loaded once so each item can be checked against them.
            var existing = await db.PosTerminals.ToDictionaryAsync(e => e.PosTerminalID);
            var printerIds = await db.Printers.Select(p => p.PrinterID).ToListAsync();

            foreach (var item in data)
            {
                // Items whose terminal ID does not exist are ignored, and no terminals are
                // created.
                if (existing.ContainsKey(item.PosTerminalID))
                {
                    // A null or unknown printer ID clears the assignment instead of keeping the
                    // old one. For example, an item that names a printer ID not in printerIds
                    // leaves that terminal with DefaultReceiptPrinterID null.
                    if (item.DefaultPrinterID != null && printerIds.Contains(item.DefaultPrinterID.Value))
                    {
                        existing[item.PosTerminalID].DefaultReceiptPrinterID = item.DefaultPrinterID;
                    }
                    else
                    {
                        existing[item.PosTerminalID].DefaultReceiptPrinterID = null;
                    }
                }
            }

            await db.SaveChangesAsync();
        }

        public Task<bool> HasAvailableDefaultPrinter()
        {
            var currentClientKey = apiContext.GetCurrentClientKey();
            // Uses the same filter as GetCurrentPrintingContext, so a true result means that
            // method finds a terminal. The printer must exist and must not be marked Unavailable.
            return db.PosTerminals
                .Include(e => e.Client)
                .Include(e => e.DefaultReceiptPrinter)
                .AnyAsync(p => p.Client.TokenKey == currentClientKey && p.DefaultReceiptPrinter != null && p.DefaultReceiptPrinter.Status != PrinterStatus.Unavailable);
        }

        public async Task<NetworkPrintingContext> GetCurrentPrintingContext()
        {
            var currentClientKey = apiContext.GetCurrentClientKey();
            var terminal = await db.PosTerminals
                .Include(e => e.Client)
                .Include(e => e.DefaultReceiptPrinter)
                .FirstOrDefaultAsync(p => p.Client.TokenKey == currentClientKey && p.DefaultReceiptPrinter != null && p.DefaultReceiptPrinter.Status != PrinterStatus.Unavailable);

            // Returns null when the caller has no terminal, or when its default printer is missing
            // or Unavailable. If several terminals share the token key, the first match is used.
            if (terminal == null)
            {
                return null;
            }

            return new NetworkPrintingContext
            {
                Ip = terminal.DefaultReceiptPrinter.IP,
                Port = Convert.ToInt32(terminal.DefaultReceiptPrinter.Port)
            };
        }
    }
}
