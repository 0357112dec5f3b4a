/*
 * Logs one points movement against a loyalty enrollment, with its time, point amount and notes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class LoyaltyTransactions : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LoyaltyTransactionsID { get; set; } = Guid.NewGuid();
        public Guid LoyaltyEnrollmentID { get; set; }
        public DateTime TransactionDateTime { get; set; }
        /// <summary>
        /// No running total is kept here; LoyaltyEnrollment.PointsBalance is a separate stored
        /// field.
        /// </summary>
        public double Points { get; set; }
        public string Notes { get; set; }
    }
}
