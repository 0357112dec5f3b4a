/*
 * A terminal's menu IDs and its optional default menu ID.
 */
using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    public class PosTerminalMenuSlim
    {
        public Guid? DefaultMenuId { get; set; }
        public List<Guid> MenuIds { get; set; }
    }
}
