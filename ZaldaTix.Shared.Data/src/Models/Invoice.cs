/*
 * Holds an invoice with line-level fields on the invoice itself, a required InvoiceSource and a
 * Fulfillment. It also owns lists of InvoiceLineItemDetails and SalesJournalDetails. It derives
 * from no entity base class and carries no DataScope attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class Invoice
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid InvoiceID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Get-only and created empty, so both lists are never null. Callers add to them rather
        /// than replace them.
        /// </summary>
        public List<InvoiceLineItemDetails> InvoiceLineItemDetails { get; } = new List<InvoiceLineItemDetails>();
        public List<SalesJournalDetails> SalesJournalDetails { get; } = new List<SalesJournalDetails>();
        public int CheftechId { get; set; }
        public string Description { get; set; }
        public decimal Discount { get; set; }
        public bool AggregateItem { get; set; }
        public decimal SalePrice { get; set; }
        public string SerialNumber { get; set; }
        public string ItemNotes { get; set; }
        public string LineItemDetails { get; set; }

        public string OrderNumber { get; set; }

        public string PONumber { get; set; }

        [ForeignKey("InvoiceSource")]
        public Guid InvoiceSourceID { get; set; }
        public InvoiceSource InvoiceSource { get; set; }
        public Fulfillment Fulfillment { get; set; }
    }
}
