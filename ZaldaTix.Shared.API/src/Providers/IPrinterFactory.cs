/*
 * Declares how a byte-writing printer is built for a given printing context.
 */
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Providers
{
    public interface IPrinterFactory
    {
        IBasePrinter CreatePrinter(PrintingContext context);
    }
}
