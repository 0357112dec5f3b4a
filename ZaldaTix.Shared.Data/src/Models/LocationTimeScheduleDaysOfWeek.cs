/*
 * Location-scoped schedule row under a LocationTimePeriod, with a required foreign key and a
 * navigation back to its parent. It also holds a collection of LocationTimeScheduleHour rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationTimeScheduleDaysOfWeek : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationTimeScheduleDaysOfWeekID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid LocationTimePeriodID { get; set; }
        public LocationTimePeriod LocationTimePeriod { get; set; }
        /// <summary>
        /// Stored as a single string, so how the days are encoded is set by whatever code writes
        /// it.
        /// </summary>
        public string DaysOfWeek { get; set; }
        /// <summary>
        /// IsOpen and IsOpenAllDay are independent flags, and both are false on new instances.
        /// </summary>
        public bool IsOpen { get; set; }
        public bool IsOpenAllDay { get; set; }
        public virtual ICollection<LocationTimeScheduleHour> LocationTimeScheduleHours { get; set; }
    }
}
