/*
 * Holds the detail behind a sales journal entry, linked by SalesJournalID, together with invoice,
 * terminal, quotation, payment and order references.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class SalesJournalDetailsBaseContract : BaseContract
    {
        public virtual Guid SalesJournalDetailsID { get; set; }
        public virtual DateTime TransactionDateTime { get; set; }
        public virtual Guid SalesJournalID { get; set; }
        public virtual Guid InvoiceId { get; set; }
        public virtual Guid Entity { get; set; }
        public virtual bool TaxIncluded { get; set; }

        public virtual decimal AmountDecimals { get; set; }
        /// <summary>
        /// DebitCredit here is a bool, while SalesJournal stores a char under the same name, so
        /// values need converting between the two.
        /// </summary>
        public virtual bool DebitCredit { get; set; }
        public virtual DateTime PostingDate { get; set; }
        public virtual int identifierID { get; set; }

        public virtual string DetailedComment { get; set; }

        public virtual int OrderNumber { get; set; }
        public virtual Guid TerminalID { get; set; }
        /// <summary>
        /// The Guid references are non-nullable, so an absent link shows as Guid.Empty rather than
        /// null.
        /// </summary>
        public virtual Guid QuotationID { get; set; }
        public virtual string Terms { get; set; }
        public virtual Guid PaymentID { get; set; }
    }

    public class SalesJournalDetailsContract : SalesJournalDetailsBaseContract
    {
    }
}
