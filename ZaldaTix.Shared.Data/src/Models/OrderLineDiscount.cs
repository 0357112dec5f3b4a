using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// A discount on one line; it is either entered directly or derived from an order discount.
    /// </summary>
    [DataScope(DataScope.Location)]
    public class OrderLineDiscount : TenantEntityBase
    {
        /// <summary>
        /// The key is generated on the client and stays stable across sync.
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderItemDiscountId's base on CreateDate when syncing from cloud
        public Guid OrderLineDiscountID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Owning line.
        /// </summary>
        public Guid OrderLineID { get; set; }
        [ForeignKey("OrderLineID")]
        public OrderLine OrderLine { get; set; }
        /// <summary>
        /// Optional number used sorting for presentation
        /// </summary>
        public int? SortNumber { get; set; }
        /// <summary>
        /// Discount type e.g. Senior Citizen Discount
        /// </summary>
        public OrderDiscountType OrderDiscountType { get; set; }
        /// <summary>
        /// Nullable, unlike OrderDiscount; handle null when reading both this and DiscountValue.
        /// </summary>
        public bool? IsPercentageDiscount { get; set; }
        public decimal? DiscountValue { get; set; }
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
        /// Reference to order discount id which causes this orderlinediscount to be created
        /// </summary>
        public Guid? RefOrderDiscountID { get; set; }
        /// <summary>
        /// Reference to order discount id which causes this orderlinediscount to be created
        /// </summary>
        [ForeignKey("RefOrderDiscountID")]
        public OrderDiscount RefOrderDiscount { get; set; }

        /// <summary>
        /// The resulting money amount for this line.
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
