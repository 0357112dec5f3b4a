/*
 * Printer view adding a status value and an image string to the base contract.
 */
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class PrinterContract : PrinterBaseContract
    {
        public PrinterStatus Status { get; set; }
        public string Image { get; set; }
    }
}
