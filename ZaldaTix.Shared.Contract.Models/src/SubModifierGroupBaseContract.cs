/*
 * Names a sub-group beneath a modifier group, linked by ModifierGroupID, with an optional tenant
 * link.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class SubModifierGroupBaseContract : BaseContract
    {
        public virtual Guid SubModifierGroupID { get; set; }
        public virtual Guid ModifierGroupID { get; set; }

        public virtual string Name { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }       
    }
}
