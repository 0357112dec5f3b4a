/*
 * Describes a reward in a loyalty program, with the points balance it targets, a free-text type,
 * notes and an active flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class LoyaltyReward : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LoyaltyRewardID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// A plain Guid with no navigation property, so the program has to be loaded by this ID.
        /// </summary>
        public Guid LoyaltyProgramID { get; set; }
        public double TargetPointsBalance { get; set; }
        public string Type { get; set; }
        public string Notes { get; set; }
        public bool Active { get; set; }
    }
}
