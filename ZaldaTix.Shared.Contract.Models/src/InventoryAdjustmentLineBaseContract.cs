/*
 * One line of an inventory adjustment: the parent adjustment and item keys, a quantity and unit
 * key, and an optional expiry.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class InventoryAdjustmentLineBaseContract : BaseContract
    {
        public virtual System.Guid InventoryAdjustmentLineID { get; set; }
        public virtual System.Guid InventoryAdjustmentID { get; set; }
        public virtual System.Guid ItemID { get; set; }
        /// <summary>
        /// Quantity is a float, so fractional amounts fit.
        /// </summary>
        public virtual float Quantity { get; set; }
        public virtual int UOMID { get; set; }
        public virtual System.Nullable<System.DateTimeOffset> ExpirationDate { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
