/*
 * Stores one location-scoped payment configuration for a payment type, covering quick cash preset
 * amounts, cash rounding, an active flag and two optional accounts.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class PaymentSetting : TenantSoftDeleteEntityBase
    {
        /// <summary>
        /// The key is assigned in code by Guid.NewGuid, not by the database, so it is known before
        /// the row is saved.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid PaymentSettingID { get; set; } = Guid.NewGuid();
        [Required]
        public int PaymentTypeID { get; set; }
        public PaymentType PaymentType { get; set; }
        public bool IsQuickCashPaymentEnabled { get; set; }
        /// <summary>
        /// Five fixed preset amounts; this entity does not tie them to IsQuickCashPaymentEnabled
        /// itself.
        /// </summary>
        public decimal QuickCashButton1 { get; set; }
        public decimal QuickCashButton2 { get; set; }
        public decimal QuickCashButton3 { get; set; }
        public decimal QuickCashButton4 { get; set; }
        public decimal QuickCashButton5 { get; set; }
        public bool IsCashRoundingEnabled { get; set; }
        public decimal RoundOffTotalsToNearest { get; set; }
        public bool IsActive { get; set; }
        public Guid? PaymentAccountID { get; set; }
        public Account PaymentAccount { get; set; }
        public Guid? RoundOffAccountID { get; set; }
        public Account RoundOffAccount { get; set; }
    }
}
