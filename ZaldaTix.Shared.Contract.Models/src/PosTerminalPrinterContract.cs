/*
 * Pairs a terminal with its optional default printer and flags whether it is the current terminal.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class PosTerminalPrinterContract
    {
        public Guid PosTerminalID { get; set; }
        public string TerminalName { get; set; }
        public Guid? DefaultPrinterID { get; set; }
        public bool IsCurrentTerminal { get; set; }
    }
}
