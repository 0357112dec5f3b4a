/*
 * Declares a printing contract in which each call takes a PrintingContext, except
 * CreateRawPrintData, whose byte array output has the same type as PrintRaw's input.
 */
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Providers
{
    public interface IPrintingProvider
    {
        void PrintTestPage(PrintingContext context);
        void PrintReceipt(PrintingContext context, Receipt receipt);
        Task PrintRaw(PrintingContext context, byte[] rawBytes);
        byte[] CreateRawPrintData(Receipt receipt);
    }
}
