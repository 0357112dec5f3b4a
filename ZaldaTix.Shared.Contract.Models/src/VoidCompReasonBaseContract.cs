/*
 * Abstract VoidCompReason contract: a Guid id, a name, a Double percentage and an optional tenant
 * identifier, all virtual.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class VoidCompReasonBaseContract : BaseContract
    {
        public virtual Guid VoidCompReasonID { get; set; }
        public virtual String Name { get; set; }
        public virtual Double Percentage { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
