/*
 * One line of an InventoryAdjustment. It gives the item, a quantity in the given unit of measure
 * and an optional expiration date, each tied by its key to the related row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class InventoryAdjustmentLine : TenantSoftDeleteEntityBase   
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid InventoryAdjustmentLineID { get; set; } = Guid.NewGuid();

        [Required]
        public Guid InventoryAdjustmentID { get; set; }
        public InventoryAdjustment InventoryAdjustment { get; set; }

        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }

        /// <summary>
        /// A float, so fractional amounts in the unit of measure are allowed, such as 2.5.
        /// </summary>
        [Required]
        public float Quantity { get; set; }

        [Required]
        public int UOMID { get; set; }
        public UOM UOM { get; set; }

        /// <summary>
        /// A DateTimeOffset keeps the offset along with the expiry moment.
        /// </summary>
        public DateTimeOffset? ExpirationDate { get; set; }
    }
}
