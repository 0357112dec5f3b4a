/*
 * A customer booking with the reserved time, the time it was booked and an active flag, keyed by
 * an int the caller must set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class Reservation : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ReservationID { get; set; }
        public bool Active { get; set; }
        public DateTime ReservationDateTime { get; set; }
        public DateTime BookingDateTime { get; set; }
        public Guid CustomerID { get; set; }
    }
}
