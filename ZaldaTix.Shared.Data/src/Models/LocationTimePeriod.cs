/*
 * Location-scoped named time period that may be marked as a closure. It owns per-day schedule rows
 * through LocationTimeScheduleDaysOfWeeks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationTimePeriod : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationTimePeriodID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>
        /// Start and End are plain strings, and this class does not parse or check their format.
        /// </summary>
        public string Start { get; set; }
        public string End { get; set; }
        public bool IsUserDefinedPeriod { get; set; }
        public bool IsClosurePeriod { get; set; }
        public bool IsActive { get; set; }
        public virtual ICollection<LocationTimeScheduleDaysOfWeek> LocationTimeScheduleDaysOfWeeks { get; set; }
    }
}
