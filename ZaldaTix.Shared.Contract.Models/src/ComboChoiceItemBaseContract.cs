/*
 * Links a combo choice to an item by their Guid keys, with an optional tenant identifier, over
 * BaseContract.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ComboChoiceItemBaseContract : BaseContract
    {
        public virtual System.Guid ComboChoiceItemID { get; set; }
        public virtual System.Guid ComboChoiceID { get; set; }
        public virtual System.Guid ItemID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
