/*
 * Reservation settings for one location: how many minutes before closing reservations are still
 * accepted, and the average reservation length in minutes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class ReservationRules : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ReservationRulesID { get; set; } = Guid.NewGuid();
        public int AcceptedUntilMinutesBeforeClosing { get; set; }
        public int ReservationAverageDurationMinutes { get; set; }
        public Guid LocationID { get; set; }
    }
}
