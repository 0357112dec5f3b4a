/*
 * One line of a sales journal that links a posting to its journal, invoice, order number,
 * terminal, quotation and payment, with an amount, a debit or credit flag, a tax-inclusion flag
 * and dates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class SalesJournalDetails : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid SalesJournalDetailsID { get; set; } = Guid.NewGuid();
        public DateTime TransactionDateTime { get; set; }
        public Guid SalesJournalID { get; set; }
        public Guid InvoiceId { get; set; }
        public Guid Entity { get; set; }
        public bool TaxIncluded { get; set; }
        public decimal AmountDecimals { get; set; }
        /// <summary>
        /// A bool, so each line records one side only; which value means debit is not set in this
        /// class.
        /// </summary>
        public bool DebitCredit { get; set; }
        public DateTime PostingDate { get; set; }
        public int identifierID { get; set; }
        public string DetailedComment { get; set; }
        public int OrderNumber { get; set; }
        public Guid TerminalID { get; set; }
        public Guid QuotationID { get; set; }
        public string Terms { get; set; }
        public Guid PaymentID { get; set; }
    }
}
