/*
 * Names a source of invoices. Invoice and InvoiceLineItemDetails both point here through
 * InvoiceSourceID, and the two collections list those rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    
    public class InvoiceSource
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid InvoiceSourceID { get; set; } = Guid.NewGuid();
        public string Description { get; set; }

        public virtual ICollection<Invoice> Invoices { get; set; }
        public virtual ICollection<InvoiceLineItemDetails> InvoiceLineItemDetails { get; set; }
    }
}
