/*
 * Holds a delivery modifier's Guid key, name and description over BaseContract.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DeliveryModifierBaseContract : BaseContract
    {
        public virtual System.Guid DeliveryModifierID { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
    }
}
