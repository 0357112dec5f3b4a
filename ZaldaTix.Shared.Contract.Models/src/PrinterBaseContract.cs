/*
 * Describes a printer by name, address and description; IP and Port are both strings, so the type
 * checks the format of neither.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PrinterBaseContract : BaseContract
    {
        public virtual Guid PrinterID { get; set; }
        public virtual string Name { get; set; }
        public virtual string IP { get; set; }
        public virtual string Port { get; set; }
        public virtual string Description { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
