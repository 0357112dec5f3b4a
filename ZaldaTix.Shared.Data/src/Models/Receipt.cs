/*
 * Captures the bill for one order: each amount from subtotal through discount, tax, service
 * charge, tip, final due, foreign-currency total, balance and change, plus payment status and the
 * payments made against it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class Receipt : TenantEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ReceiptID { get; set; } = Guid.NewGuid();
        public string ReceiptNo { get; set; }
        public DateTimeOffset PrintDateTime { get; set; }
        [Required]
        public Guid OrderID { get; set; }
        public Order Order { get; set; }
        /// <summary>
        /// Each amount is stored as given and none is computed here, so keeping them consistent
        /// with each other falls to the code that fills the receipt.
        /// </summary>
        public decimal Subtotal { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal TaxableNetSubtotal { get; set; }
        public decimal NonTaxableNetSubtotal { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal ServiceChargeAmount { get; set; }
        public decimal ServiceTaxAmount { get; set; }
        public decimal TotalDueAmount { get; set; }
        public decimal TipAmount { get; set; }
        public decimal FinalDueAmount { get; set; }
        public int PaymentCurrencyID { get; set; }
        /// <summary>
        /// Stored next to PaymentCurrencyID and ForeignFinalDueAmount; this class does no
        /// conversion with it.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        public decimal ForeignFinalDueAmount { get; set; }
        public decimal BalanceDueAmount { get; set; }
        public decimal CashRoundingAdjustAmount { get; set; }
        public decimal TenderedAmount { get; set; }
        public decimal ChangeAmount { get; set; }
        public PaymentStatus PaymentStatus { get; set; }
        public virtual ICollection<Payment> Payments { get; set; }
    }
}
