/*
 * Abstract variant option contract: a named, described option with its own Guid, a Guid linking it
 * to a variant group, an integer sort number and an optional tenant.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class VariantOptionBaseContract : BaseContract
    {
        public virtual Guid VariantOptionID { get; set; }
        public virtual Guid VariantGroupID { get; set; }
        public virtual String Name { get; set; }
        public virtual String Description { get; set; }
        public virtual Int32 SortNumber { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
