/*
 * One detail line of an Invoice, tied to it by InvoiceId. It repeats the invoice's price,
 * discount, serial and order fields for each line and adds a UOM. It also carries its own
 * InvoiceSourceID, which nothing here requires to match the parent invoice's.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class InvoiceLineItemDetails
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid InvoiceLineItemDetailsID { get; set; } = Guid.NewGuid();
        [ForeignKey("Invoice")]
        public Guid InvoiceId { get; set; }
        public Invoice Invoice { get; set; }
        public int CheftechId { get; set; }
        public string Description { get; set; }
        public decimal Discount { get; set; }
        public bool AggregateItem { get; set; }
        public decimal SalePrice { get; set; }
        public string SerialNumber { get; set; }
        public string ItemNotes { get; set; }
        public string OrderNumber { get; set; }
        public string PONumber { get; set; }
        [ForeignKey("InvoiceSource")]
        public Guid InvoiceSourceID { get; set; }
        public InvoiceSource InvoiceSource { get; set; }
        /// <summary>
        /// UOM has no key property in this class, so its foreign key is left to EF convention.
        /// </summary>
        public UOM UOM { get; set; }
    }
}
