/*
 * Records a customer's membership in one loyalty program, with a running points balance, optional
 * enrollment and expiration dates, and an active flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class LoyaltyEnrollment : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LoyaltyEnrollmentID { get; set; } = Guid.NewGuid();
        public Guid LoyaltyProgramID { get; set; }
        public Guid CustomerID { get; set; }
        /// <summary>
        /// A double, so fractional balances such as 2.5 points are kept as they are.
        /// </summary>
        public double PointsBalance { get; set; }
        public DateTime? EnrollmentDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public bool Active { get; set; }
    }
}
