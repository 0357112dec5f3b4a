/*
 * Records a modifier option applied to an order line, with its type and added price. Rows can nest
 * under a parent modifier row, forming a tree per line.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class OrderLineModifier : TenantSoftDeleteEntityBase
    {
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderItemModifierID when syncing from cloud
        public Guid OrderLineModifierID { get; set; } = Guid.NewGuid();
        public Guid OrderLineID { get; set; }
        public OrderLine OrderLine { get; set; }
        public Guid ModifierOptionID { get; set; }
        public ModifierOption ModifierOption { get; set; }
        /// <summary>
        /// This is null for a top-level modifier and holds another row's ID when this modifier sits
        /// beneath it.
        /// </summary>
        public Guid? ParentOrderLineModifierID { get; set; }
        public OrderLineModifier ParentOrderLineModifier { get; set; }
        public ModifierOptionType Type { get; set; }
        public decimal PriceAdd { get; set; }

        public ICollection<OrderLineModifier> OrderLineModifiers { get; set; }
    }
}
