/*
 * Carries a receipt's header and money totals as independent decimals, from subtotal through tax,
 * service charge, tip, foreign-currency amount, tendered amount and change.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ReceiptBaseContract : BaseContract
    {
        public virtual Guid ReceiptID { get; set; }
        public virtual string ReceiptNo { get; set; }
        public virtual DateTimeOffset PrintDateTime { get; set; }
        public virtual Guid OrderID { get; set; }
        /// <summary>
        /// PosID is nullable, so a receipt may carry no terminal link, while OrderID is required.
        /// </summary>
        public virtual Guid? PosID { get; set; }

        /// <summary>
        /// No total is computed here, so whatever fills the receipt must keep the figures
        /// consistent with each other.
        /// </summary>
        public virtual decimal Subtotal { get; set; }
        public virtual decimal DiscountAmount { get; set; }
        public virtual decimal TaxableNetSubtotal { get; set; }
        public virtual decimal NonTaxableNetSubtotal { get; set; }
        public virtual decimal TaxAmount { get; set; }
        public virtual decimal ServiceChargeAmount { get; set; }
        public virtual decimal ServiceTaxAmount { get; set; }
        public virtual decimal TotalDueAmount { get; set; }

        public virtual decimal TipAmount { get; set; }
        public virtual decimal FinalDueAmount { get; set; }
        public virtual int PaymentCurrencyID { get; set; }
        /// <summary>
        /// PaymentCurrencyID is an int code and ExchangeRate a decimal; both read 0 when never set.
        /// </summary>
        public virtual decimal ExchangeRate { get; set; }
        public virtual decimal ForeignFinalDueAmount { get; set; }
        public virtual decimal BalanceDueAmount { get; set; }
        public virtual decimal CashRoundingAdjustAmount { get; set; }
        public virtual decimal TenderedAmount { get; set; }
        public virtual decimal ChangeAmount { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
