/*
 * Links a combo choice item to a variant option by Guid keys and flags whether that option is the
 * default; the flag starts false.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ComboChoiceItemVariantOptionBaseContract : BaseContract
    {
        public virtual System.Guid ComboChoiceItemVariantOptionID { get; set; }
        public virtual System.Guid ComboChoiceItemID { get; set; }
        public virtual System.Guid VariantOptionID { get; set; }
        public virtual bool IsDefaultOption { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
