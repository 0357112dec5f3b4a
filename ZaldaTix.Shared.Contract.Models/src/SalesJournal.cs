/*
 * Describes one sales journal line: a line number, several decimal amount fields, a debit/credit
 * marker, a posting time and a user.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class SalesJournalBaseContract : BaseContract
    {
        public virtual Guid SalesJournalID { get; set; }
        public virtual int LineNumber { get; set; }
        public virtual decimal Amount { get; set; }
        public virtual decimal AmountDecimals { get; set; }
        public virtual decimal AmountUnit { get; set; }
        /// <summary>
        /// DebitCredit is a single char here, so the type alone does not limit which characters
        /// appear.
        /// </summary>
        public virtual Char DebitCredit { get; set; }
        public virtual DateTime PostingDateTime { get; set; }
        public virtual Guid ApplicationUser { get; set; }

        public virtual string DetailedComment { get; set; }
    }

    public class SalesJournalContract : SalesJournalBaseContract
    {
    }
}
