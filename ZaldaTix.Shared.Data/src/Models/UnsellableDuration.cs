/*
 * A window in which selling is blocked: an enabled flag, a day of the week, an optional effective
 * date range, and start and end times of day in minutes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class UnsellableDuration : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid UnsellableDurationID { get; set; } = Guid.NewGuid();
        public bool Enabled { get; set; }
        public UnsellableDayOfWeek Day { get; set; }
        public DateTimeOffset? EffectiveFrom { get; set; }
        public DateTimeOffset? EffectiveUntil { get; set; }
        /// <summary>
        /// A short holds up to 32767, far above the 1440 minutes in a day.
        /// </summary>
        public short FromTimeOfDayInMinutes { get; set; }
        public short ToTimeOfDayInMinutes { get; set; }
    }
}
