/*
 * One tender toward a receipt: the receipt it belongs to, the payment type ID and the amount
 * tendered, stored as a decimal.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class Payment : TenantEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid PaymentID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ReceiptID { get; set; }
        /// <summary>
        /// An int that matches PaymentType's key, with no navigation property here.
        /// </summary>
        public int PaymentTypeID { get; set; }
        public decimal TenderedAmount { get; set; }
    }
}
