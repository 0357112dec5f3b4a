using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Order header; lines, discounts, service charge components and receipts hang off it.
    /// </summary>
    [DataScope(DataScope.Location)]
    public class Order : TenantEntityBase
    {
        /// <summary>
        /// The client-assigned Guid lets offline locations create orders without key clashes before
        /// sync.
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning OrderId's base on CreateDate when syncing from cloud
        public Guid OrderID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Cannot be Guid because we need manual Order numbering
        /// </summary>
        [Required, MaxLength(50)]
        public string OrderNo { get; set; }
        /// <summary>
        /// this field is here because we cannot seem to create references to a given Order on another format on foodpanda
        /// </summary>
        public string RefOrderNo { get; set; }
        /// <summary>
        /// Carries an offset, so local time at the location is preserved.
        /// </summary>
        [Required]
        public DateTimeOffset OrderDateTime { get; set; }
        /// <summary>
        /// Optional, because cashier orders have no customer.
        /// </summary>
        public Guid? CustomerID { get; set; }
        /// <summary>
        /// CustomerId will be null when Channel is the Cashier
        /// </summary>
        [ForeignKey("CustomerID")]
        public Customer Customer { get; set; }
        /// <summary>
        /// Required integer lookups; the referenced channel and fulfillment rows must exist before
        /// the order is saved.
        /// </summary>
        [Required]
        public int OrderChannelID { get; set; }
        [ForeignKey("OrderChannelID")]
        public OrderChannel OrderChannel { get; set; }
        [Required]
        public int OrderFulfillmentTypeID { get; set; }
        [ForeignKey("OrderFulfillmentTypeID")]
        public OrderFulfillmentType OrderFulfillmentType { get; set; }
        /// <summary>
        /// Only used for external delivery type like foodpanda
        /// </summary>
        public Guid? ExternalDeliveryProviderID { get; set; }
        /// <summary>
        /// Only used for external delivery type like foodpanda
        /// </summary>
        [ForeignKey("ExternalDeliveryProviderID")]
        public ExternalDeliveryProvider ExternalDeliveryProvider { get; set; }
        /// <summary>
        /// Time of pick up
        /// </summary>
        public DateTimeOffset PickUpDateTime { get; set; }

        // Amounts

        public decimal Subtotal { get; set; }

        /// <summary>
        /// Total of order-level discounts, applied after item discounts and before service charge
        /// and tax.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Rate and amount are both stored, so amounts stay fixed even if the configured rates
        /// change later.
        /// </summary>
        public decimal ServiceChargeRate { get; set; }
        public Guid? ServiceTaxID { get; set; }
        [ForeignKey("ServiceTaxID")]
        public Tax ServiceTax { get; set; }

        /// <summary>
        /// Inclusive means the tax is already contained in the service charge rather than added to
        /// it.
        /// </summary>
        public decimal ServiceTaxRate { get; set; }
        public bool IsServiceTaxInclusive { get; set; }
        public bool IsCombinedServiceTax { get; set; }
        public decimal ServiceChargeAmount { get; set; }
        public decimal ServiceTaxAmount { get; set; }

        /// <summary>
        /// Values are stored, not computed; all of these decimals must be kept consistent with
        /// TotalDueAmount by the code that writes them.
        /// </summary>
        public decimal DeliveryChargeAmount { get; set; }

        public decimal TaxAmount { get; set; }
        public decimal TipAmount { get; set; }
        public decimal TotalDueAmount { get; set; }

        /// <summary>
        /// Not nullable, unlike in OperationalSetting, so a currency must be resolved before
        /// saving.
        /// </summary>
        public int CurrencyID { get; set; }
        [ForeignKey("CurrencyID")]
        public Currency Currency { get; set; }
        /// <summary>
        /// For Cashier's note on the tablet
        /// </summary>
        [MaxLength(500)]
        public string Note { get; set; }
        /// <summary>
        /// Cashier who processed this order
        /// </summary>
        public Guid UserID { get; set; }
        /// <summary>
        /// Navigation for the cashier referenced by UserID.
        /// </summary>
        [ForeignKey("UserID")]
        public ApplicationUser ApplicationUser { get; set; }
        /// <summary>
        /// Current status of Order
        /// </summary>
        public OrderStatus Status { get; set; }
        /// <summary>
        /// Mainly for foodpanda voided orders
        /// </summary>
        [MaxLength(60)]
        public string VoidReason { get; set; }
        /// <summary>
        /// The extent of payment of Order
        /// </summary>
        public PaymentStatus PaymentStatus { get; set; }
        /// <summary>
        /// Raw string storing the original Order data from another order channel, can be used for debugging or used later when processing is established !
        /// </summary>
        public string RawOrderItems { get; set; }
        /// <summary>
        /// For when the order and its products will be provided for free
        /// </summary>
        public bool IsComp { get; set; }
        /// <summary>
        /// For comp'ing the order
        /// </summary>
        [MaxLength(60)]
        public string CompReason { get; set; }

        /// <summary>
        /// Applied on Order Subtotal (AFTER item discount and prior to service charge and tax)
        /// </summary>
        public virtual IList<OrderDiscount> OrderDiscounts { get; set; }
        /// <summary>
        /// Lines of Order
        /// </summary>
        public virtual IList<OrderLine> OrderLines { get; set; }
        /// <summary>
        /// Apply reserve service charge on top of previously applied service charge e.g. government add on
        /// </summary>
        public virtual IList<OrderServiceChargeTaxComponent> OrderServiceChargeTaxComponents { get; set; }
        /// <summary>
        /// Receipts of this order
        /// </summary>
        public virtual IList<Receipt> Receipts { get; set; }
    }
}
