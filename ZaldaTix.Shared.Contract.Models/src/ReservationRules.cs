/*
 * Holds per-location reservation rules in whole minutes: a cutoff before closing and an average
 * duration, both reading 0 when unset.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ReservationRulesBaseContract : BaseContract
    {
        public virtual Guid ReservationRulesID { get; set; }
        public virtual int AcceptedUntilMinutesBeforeClosing { get; set; }
        public virtual int ReservationAverageDurationMinutes { get; set; }
        public virtual Guid LocationID { get; set; }
    }

    public class ReservationRulesContract : ReservationRulesBaseContract
    {
    }
}
