/*
 * Holds per-payment-type settings, including five fixed quick-cash amounts and cash-rounding
 * options.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PaymentSettingBaseContract : BaseContract
    {
        public virtual Guid PaymentSettingID { get; set; }

        public virtual int PaymentTypeID { get; set; }
        public virtual bool IsQuickCashPaymentEnabled { get; set; }
        /// <summary>
        /// The five buttons are separate fields rather than a collection, so adding a sixth amount
        /// means adding a property.
        /// </summary>
        public virtual decimal QuickCashButton1 { get; set; }
        public virtual decimal QuickCashButton2 { get; set; }
        public virtual decimal QuickCashButton3 { get; set; }
        public virtual decimal QuickCashButton4 { get; set; }
        public virtual decimal QuickCashButton5 { get; set; }
        public virtual bool IsCashRoundingEnabled { get; set; }
        /// <summary>
        /// The rounding step and its account sit beside IsCashRoundingEnabled, and the type does
        /// not tie them together.
        /// </summary>
        public virtual decimal RoundOffTotalsToNearest { get; set; }
        public virtual Guid? RoundOffAccountID { get; set; }
        public virtual Guid? PaymentAccountID { get; set; }

        public virtual bool IsActive { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
