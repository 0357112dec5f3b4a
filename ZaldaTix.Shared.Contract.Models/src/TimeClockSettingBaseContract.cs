/*
 * Holds time clock switches and an automatic clock-out interval in whole minutes as an int, which
 * reads 0 when never set.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TimeClockSettingBaseContract : BaseContract
    {
        public virtual Guid TimeClockSettingId { get; set; }
        public virtual bool PromptAtSignIn { get; set; }
        public virtual bool MealBreakClockOut { get; set; }
        public virtual bool BreakClockOut { get; set; }
        public virtual int AutoClockOutMinutes { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
