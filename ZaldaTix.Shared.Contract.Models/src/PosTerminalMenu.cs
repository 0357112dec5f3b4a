/*
 * Links a terminal Guid to a menu Guid under its own key; the concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PosTerminalMenuBaseContract : BaseContract
    {
        public virtual Guid PosTerminalMenuID { get; set; }
        public virtual Guid TerminalID { get; set; }
        public virtual Guid MenuID { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class PosTerminalMenuContract : PosTerminalMenuBaseContract
    {
    }


}
