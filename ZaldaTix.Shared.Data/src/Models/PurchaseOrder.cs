/*
 * A purchase order row: amount, description and vendor ID, with EntityBase audit times.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class PurchaseOrder : EntityBase
    {
        /// <summary>
        /// The Guid key comes from Guid.NewGuid in code, not from the database.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid PurchaseOrderID { get; set; } = Guid.NewGuid();
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public Guid VendorID { get; set; }
    }
}
