/*
 * Records one variant option chosen on an order line, together with the price that choice added.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class OrderLineComboVariantOption : TenantEntityBase
    {
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderItemComboVariantOptionID when syncing from cloud
        public Guid OrderLineComboVariantOptionID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Both foreign keys are non-nullable Guids, so every row must point at an order line and a
        /// variant option.
        /// </summary>
        public Guid OrderLineID { get; set; }
        public OrderLine OrderLine { get; set; }
        public Guid VariantOptionID { get; set; }
        public VariantOption VariantOption { get; set; }
        [Required]
        public decimal PriceAdd { get; set; }
    }
}
