/*
 * A user's current time clock state and rules: whether clocking is required, shift start, latest
 * status and its time, break options, inactivity timeout, and total work, break and meal-break
 * times as strings.
 */
using System;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class TimeClockInfoContract
    {
        public bool IsRequiredTimeClock { get; set; }
        public DateTime? ShiftStartTime { get; set; }
        public TimeClockType LatestStatus { get; set; }
        public bool UseMealBreak { get; set; }
        public bool UseBreak{ get; set; }
        public int InactivityTimeout { get; set; }
        public DateTime? LatestStatusTime { get; set; }
        public string TotalTimeWorkTime { get; set; }
        public string TotalBreakTime { get; set; }
        public string TotalMealBreakTime { get; set; }
    }
}
