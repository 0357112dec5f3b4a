/*
 * Holds one set of opening hours for a LocationTimeScheduleDaysOfWeekID record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationTimeScheduleHour : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationTimeScheduleHourID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid LocationTimeScheduleDaysOfWeekID { get; set; }
        /// <summary>
        /// The three times are free text; nothing here checks their format or that the close time
        /// comes after the open time.
        /// </summary>
        public string OpenTime { get; set; }
        public string CloseTime { get; set; }
        public string LastDeliveryOrderTime { get; set; }
    }
}
