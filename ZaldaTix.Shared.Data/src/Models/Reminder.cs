/*
 * A reminder message with the date and time it is due, keyed by a Guid that is set when the object
 * is created.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class Reminder : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ReminderID { get; set; } = Guid.NewGuid();
        public string Message { get; set; }
        public DateTime ReminderDateTime { get; set; }
    }
}
