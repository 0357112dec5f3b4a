/*
 * Describes one choice within a combo as virtual properties: the item it points to, a display name
 * and an int quantity.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ComboChoiceBaseContract : BaseContract
    {
        public virtual System.Guid ComboChoiceID { get; set; }
        public virtual System.Guid ItemID { get; set; }
        public virtual string DisplayName { get; set; }
        public virtual int Quantity { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
