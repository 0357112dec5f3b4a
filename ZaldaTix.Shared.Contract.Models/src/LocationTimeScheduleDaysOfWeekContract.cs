using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Day-of-week schedule entry with its hours.
    /// </summary>
    public class LocationTimeScheduleDaysOfWeekContract : LocationTimeScheduleDaysOfWeekBaseContract
    {
        public List<LocationTimeScheduleHourContract> LocationTimeScheduleHours { get; set; }
    }
}
