/*
 * Describes a reservation with an int key, unlike the Guid keys elsewhere, an active flag,
 * reservation and booking times, and a customer Guid.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ReservationBaseContract : BaseContract
    {
        public virtual int ReservationID { get; set; }
        public virtual bool Active { get; set; }
        public virtual DateTime ReservationDateTime { get; set; }
        public virtual DateTime BookingDateTime { get; set; }
        
        public virtual Guid CustomerID { get; set; }
    }

    public class ReservationContract : ReservationBaseContract
    {
    }
}
