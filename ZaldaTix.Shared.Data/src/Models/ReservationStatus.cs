/*
 * A reservation status stored as free text under a Guid key that is created when the object is
 * constructed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    public class ReservationStatus : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ReservationStatusID { get; set; } = Guid.NewGuid();
        public string Status { get; set; }
    }
}
