/*
 * Picks a printer by the context's PrinterType, wrapping NETWORK contexts in a
 * NetworkPrinterWrapper.
 */
using System;
using ZaldaTix.Shared.API.Providers.Printing;
namespace ZaldaTix.Shared.API.Providers
{
    public class PrinterFactory : IPrinterFactory
    {
        public IBasePrinter CreatePrinter(PrintingContext context)
        {
            if (context.PrinterType == PrinterType.NETWORK) {
                // The as cast passes null when a NETWORK context is not a NetworkPrintingContext.
                return new NetworkPrinterWrapper(context as NetworkPrintingContext);
            }
            // Only NETWORK contexts are supported; every other type throws.
            throw new NotSupportedException();
        }
    }
}
