/*
 * Abstract contract tying one variant option to one modifier group by Guids, with a display name
 * and flags for required, associated cost and active.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class VariantOptionModifierBaseContract : BaseContract
    {
        public virtual Guid VariantOptionModifierID { get; set; }
        public virtual Guid VariantOptionID { get; set; }
        public virtual Guid ModifierGroupID { get; set; }
        public virtual String DisplayName { get; set; }
        public virtual Boolean IsRequired { get; set; }
        public virtual Boolean HasAssociatedCost { get; set; }
        /// <summary>
        /// Both bounds are nullable, so a modifier may leave the maximum or the minimum selection
        /// count unset, each independently of the other.
        /// </summary>
        public virtual Int32? MaxSelectedOptions { get; set; }
        public virtual Int32? MinSelectedOptions { get; set; }
        public virtual Boolean IsActive { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
