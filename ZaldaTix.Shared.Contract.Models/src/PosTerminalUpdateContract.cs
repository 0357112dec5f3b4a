/*
 * Editable POS terminal fields, mapped both from and to PosTerminal: client name, serial number,
 * default receipt printer and menu, location, and a list of menu IDs.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{

    [MapFrom(typeof(PosTerminal))]
    [MapTo(typeof(PosTerminal))]
    public class PosTerminalUpdateContract : BaseContract
    {
        public Guid PosTerminalID { get; set; }
        public string ClientName { get; set; }
        public string SerialNo { get; set; }
        public Guid? DefaultReceiptPrinterID { get; set; }
        public Guid? DefaultMenuID { get; set; }
        public string Location { get; set; }
        public List<Guid> MenuIds { get; set; }
    }
}
