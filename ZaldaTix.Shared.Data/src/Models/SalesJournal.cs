/*
 * One sales journal line with EntityBase audit times: line number, amounts, a DebitCredit
 * character, posting time, an ApplicationUser Guid and a comment.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class SalesJournal : EntityBase
    {
        /// <summary>
        /// The Guid key is set in code when the object is built, never by the database.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid SalesJournalID { get; set; } = Guid.NewGuid();
        public int LineNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal AmountDecimals { get; set; }
        public decimal AmountUnit { get; set; }
        public char DebitCredit { get; set; }
        public DateTime PostingDateTime { get; set; }
        public Guid ApplicationUser { get; set; }
        public string DetailedComment { get; set; }
    }
}
