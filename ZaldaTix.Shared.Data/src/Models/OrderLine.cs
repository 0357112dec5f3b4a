using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    // UPDATE: the pnly reason we have order line is to handle combo variants at the moment
    [DataScope(DataScope.Location)]
    public class OrderLine : TenantEntityBase
    {
        /// <summary>
        /// The key is generated on the client and stays stable across sync.
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderItemID when syncing from cloud
        public Guid OrderLineID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Header order; sub-lines also point to the same order.
        /// </summary>
        [Required]
        public Guid OrderID { get; set; }
        /// <summary>
        /// Order (header)
        /// </summary>
        public Order Order { get; set; }
        /// <summary>
        /// Required sales item for the line.
        /// </summary>
        [Required]
        public Guid ItemID { get; set; }
        /// <summary>
        /// Sales Item
        /// </summary>
        public Item Item { get; set; }
        /// <summary>
        /// Only use for sub orderlines, when reference id is already included in a food panda order items or similar scenarios...
        /// </summary>
        public Guid? RefOrderLineID { get; set; }
        /// <summary>
        /// Navigation for <see cref="RefOrderLineID"/>
        /// </summary>
        public OrderLine RefOrderLine { get; set; }
        /// <summary>
        ///  Unit cost...
        /// </summary>
        public decimal Cost { get; set; }
        /// <summary>
        ///  Unit price...
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// This can never be empty anymore, the value will be the tax given to a company...
        /// </summary>
        public Guid? TaxID { get; set; }
        /// <summary>
        /// Tax (linked to OpenGroupTax)
        /// </summary>
        public Tax Tax { get; set; }

        /// <summary>
        /// This value will only comes from tax entity when tax entity is Simple, else it will come from all summation of <see cref="OrderLineTaxComponent.TaxRate"/>
        /// </summary>
        public decimal TaxRate { get; set; }


        // UPDATE: This is always comes from the item entity
        public bool IsTaxInclusive { get; set; }


        // UPDATE: This is always come from tax entity type
        public bool IsCombinedTax { get; set; }
        /// <summary>
        /// Quantity added to order...
        /// </summary>
        [Required]
        public int OrderQuantity { get; set; }
        /// <summary>
        /// A required unit of measure; the referenced UOM row must exist.
        /// </summary>
        public int UOMID { get; set; }
        /// <summary>
        /// Unit of measure for the <see cref="Item"/> e.g. Pieces
        /// </summary>
        [ForeignKey("UOMID")]
        public UOM UOM { get; set; }
        /// <summary>
        /// (Cost|Price * quantity)
        /// </summary>
        public decimal Subtotal { get; set; }
        /// <summary>
        /// Discount to be applied on OpenOrderItems
        /// </summary>
        public decimal ItemDiscountAmount { get; set; }
        /// <summary>
        /// Discount to be applied on OpenOrderItems
        /// </summary>
        public decimal OrderDiscountAmount { get; set; }
        /// <summary>
        /// Tax to be applied on OpenOrderItems
        /// </summary>
        public decimal TaxAmount { get; set; }
        /// <summary>
        /// Special rule for items in germany legislation (Subtotal - (ItemDiscount + OrderDiscount) + Tax w/ item rounding...)
        /// </summary>
        public decimal NetSubtotal { get; set; }
        /// <summary>
        /// A free line still stores its price and subtotal; the flag marks it as given away.
        /// </summary>
        public bool IsFreeItem { get; set; }
        /// <summary>
        /// Note when cashier adds the item
        /// </summary>
        [MaxLength(500)]
        public string Note { get; set; }
        /// <summary>
        /// Per-component tax breakdown; for combined taxes, its TaxRate values add up to this
        /// line's TaxRate.
        /// </summary>
        public virtual ICollection<OrderLineTaxComponent> OrderLineTaxComponents { get; set; }
        public virtual ICollection<OrderLineModifier> OrderLineModifiers { get; set; }
        /// <summary>
        /// Child lines that reference this line through RefOrderLineID.
        /// </summary>
        public virtual ICollection<OrderLine> SubOrderLines { get; set; }
        public virtual ICollection<OrderLineComboVariantOption> OrderLineComboVariantOptions { get; set; }
        public virtual ICollection<OrderLineDiscount> OrderLineDiscounts { get; set; }
        /// <summary>
        /// The current status; its history of changes is stored in OrderLineStatusLog.
        /// </summary>
        public OrderLineStatus Status { get; set; }
        public string VoidReason { get; set; }
    }
}
