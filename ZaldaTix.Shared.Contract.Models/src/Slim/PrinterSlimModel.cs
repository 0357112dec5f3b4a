/*
 * Slim printer contract marked with MapFrom for the data-layer Printer type. It carries the
 * printer's Guid, name, location, IP and port as strings, a description, a default flag and a
 * status.
 */
using System;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models.Slim
{
    [MapFrom(typeof(Printer))]
    public class PrinterSlimModel : BaseContract
    {
        public Guid PrinterID { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string Description { get; set; }
        public bool IsDefault { get; set; }
        public PrinterStatus Status { get; set; }
        /// <summary>
        /// Nullable, so a printer may carry no tenant identifier.
        /// </summary>
        public Guid? TenantIdentifierID { get; set; }
    }
}
