using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// One discount applied at order level; it may be spread to lines through
    /// OrderLineDiscount.RefOrderDiscountID.
    /// </summary>
    [DataScope(DataScope.Location)]
    public class OrderDiscount : TenantEntityBase
    {
        /// <summary>
        /// The key is generated on the client so it stays stable across sync.
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderItemDiscountId's base on CreateDate when syncing from cloud
        public Guid OrderDiscountID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Owning order; not marked Required, but as a non-nullable Guid it always has a value.
        /// </summary>
        public Guid OrderID { get; set; }
        [ForeignKey("OrderID")]
        public Order Order { get; set; }
        /// <summary>
        /// Optional number used sorting for presentation
        /// </summary>
        public int SortNumber { get; set; }
        /// <summary>
        /// Discount type e.g. Senior Citizen Discount
        /// </summary>
        public OrderDiscountType OrderDiscountType { get; set; }
        /// <summary>
        /// When true, DiscountValue is a percent, for example 10 on a subtotal of 50 gives 5;
        /// otherwise it is a fixed amount.
        /// </summary>
        public bool IsPercentageDiscount { get; set; }
        public decimal DiscountValue { get; set; }
        /// <summary>
        /// Record discount entry used
        /// </summary>
        public Guid? DiscountID { get; set; }
        /// <summary>
        /// Optional link to the configured discount definition.
        /// </summary>
        [ForeignKey("DiscountID")]
        public Discount Discount { get; set; }
        /// <summary>
        /// When discount needs to be applied on next subsequently placed order and not on this one
        /// </summary>
        public Guid? NextOrderDiscountID { get; set; }
        /// <summary>
        /// When discount needs to be applied on next subsequently placed order and not on this one
        /// </summary>
        [ForeignKey("NextOrderDiscountID")]
        public Discount NextOrderDiscount { get; set; }

        /// <summary>
        /// The resulting money amount, stored as it was applied.
        /// </summary>
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// <see cref="ApplicationUser"/> responsible for applying this discount
        /// </summary>
        public Guid? UserID { get; set; }
        /// <summary>
        /// <see cref="ApplicationUser"/> responsible for applying this discount
        /// </summary>
        [ForeignKey("UserID")]
        public ApplicationUser ApplyingUser { get; set; }
    }
}
