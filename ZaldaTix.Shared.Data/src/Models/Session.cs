/*
 * A session span with start and stop times and an int User field, keyed by a Guid created when the
 * object is built.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class Session : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid SessionID { get; set; } = Guid.NewGuid();
        public int User { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
    }
}
