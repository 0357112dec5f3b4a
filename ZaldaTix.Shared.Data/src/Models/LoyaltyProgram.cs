/*
 * Defines a company's loyalty program: how points are credited and at what value, an optional
 * expiry, free-text notes and an active flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class LoyaltyProgram : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LoyaltyProgramID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string PointsCreditMethod { get; set; }
        public double PointsCreditValue { get; set; }
        /// <summary>
        /// A nullable byte, so the value is either absent or between 0 and 255.
        /// </summary>
        public byte? EffectiveDateRange { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string Notes { get; set; }
        public Guid CompanyID { get; set; }
        public bool Active { get; set; }
    }
}
