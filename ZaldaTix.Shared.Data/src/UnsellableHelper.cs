/*
 * Decides whether an unsellable-day setting covers a given calendar day.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Linq.Expressions;

namespace ZaldaTix.Shared.Data
{
    public static class UnsellableHelper
    {
        public static bool MatchUnsellableDayOfWeek(UnsellableDayOfWeek unsellableDayOfWeek, DayOfWeek dayOfWeek)
        {
            switch (unsellableDayOfWeek)
            {
                // Everyday covers all seven days.
                case UnsellableDayOfWeek.Everyday:
                    return true;
                default:
                    // A member whose name equals the DayOfWeek name, such as one named Friday,
                    // covers that day only.
                    if (unsellableDayOfWeek.ToString() == dayOfWeek.ToString())
                    {
                        return true;
                    }
                    else
                    {
                        // Weekday covers Monday to Friday; Weekend covers Saturday and Sunday.
                        if (unsellableDayOfWeek == UnsellableDayOfWeek.Weekday && dayOfWeek != DayOfWeek.Saturday && dayOfWeek != DayOfWeek.Sunday)
                        {
                            return true;
                        }
                        if (unsellableDayOfWeek == UnsellableDayOfWeek.Weekend && (dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday))
                        {
                            return true;
                        }
                    }
                    break;
            }
            // Any other combination, including a single day that differs, is not covered.
            return false;
        }
    }
}
