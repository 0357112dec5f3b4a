/*
 * Describes a window that can be enabled or disabled, given as times of day in minutes and an
 * optional date range, all nullable.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class UnsellableDurationBaseContract : BaseContract
    {
        public virtual Guid UnsellableDurationID { get; set; }
        /// <summary>
        /// A short holds up to 32767, well above the 1440 minutes in a day, and the type does not
        /// limit values to that range.
        /// </summary>
        public virtual short? FromTimeOfDayInMinutes { get; set; }
        public virtual short? ToTimeOfDayInMinutes { get; set; }
        public virtual DateTimeOffset? EffectiveFrom { get; set; }
        public virtual DateTimeOffset? EffectiveUntil { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class UnsellableDurationContract : UnsellableDurationBaseContract
    {
    }
}
