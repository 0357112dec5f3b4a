/*
 * Records one clock event for an application user as a DateTimeOffset, which keeps the offset with
 * the time.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TimeClockBaseContract : BaseContract
    {
        public virtual Guid TimeClockId { get; set; }
        public virtual DateTimeOffset ClockTime { get; set; }
        public virtual Guid ApplicationUserId { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
