/*
 * Records one clock event of kind Type for a user at ClockTime, scoped to location.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class TimeClock : TenantSoftDeleteEntityBase
    {
        /// <summary>
        /// The key is set in code rather than generated by the database.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid TimeClockId { get; set; } = Guid.NewGuid();
        public DateTimeOffset ClockTime { get; set; }
        [Required]
        public Guid ApplicationUserId { get; set; }
        public TimeClockType Type { get; set; }
    }
}
