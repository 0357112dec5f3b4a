/*
 * Names a reservation status with free text under a Guid key; the concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ReservationStatusBaseContract : BaseContract
    {
        public virtual Guid ReservationStatusID { get; set; }
        public virtual string Status { get; set; }
    }

    public class ReservationStatusContract : ReservationStatusBaseContract
    {
    }
}
