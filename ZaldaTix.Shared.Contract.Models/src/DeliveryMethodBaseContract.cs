/*
 * Names a delivery method by Guid key and flags whether it is internal.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DeliveryMethodBaseContract : BaseContract
    {
        public virtual System.Guid DeliveryMethodID { get; set; }
        public virtual string Name { get; set; }
        public virtual bool IsInternal { get; set; }
    }
}
