/*
 * Heads an inventory adjustment with a note, the staff member's Guid and an optional tenant
 * identifier.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class InventoryAdjustmentBaseContract : BaseContract
    {
        public virtual System.Guid InventoryAdjustmentID { get; set; }
        public virtual string Note { get; set; }
        public virtual System.Guid StaffMemberID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
