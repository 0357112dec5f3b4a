/*
 * Names a variant group with separate name and display name strings and an optional tenant link.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class VariantGroupBaseContract : BaseContract
    {
        public virtual Guid VariantGroupID { get; set; }
        public virtual string Name { get; set; }
        public virtual string DisplayName { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
