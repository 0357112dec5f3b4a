/*
 * Defines a stored application log entry with a Guid key created in code, a read flag, a timestamp
 * with offset, and the user, log type, source, action and message, each required. It has no tenant
 * or soft-delete base.
 */
using ZaldaTix.Shared.Logging;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class AppLog
    {
        #region Properties
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid AppLogID { get; set; } = Guid.NewGuid();
        public bool IsRead { get; set; }
        public string Name { get; set; }

        [Required]
        public DateTimeOffset DateTime { get; set; }

        [Required]
        [MaxLength(50)]
        public string User { get; set; }

        [Required]
        public LogType Type { get; set; }

        [Required]
        [MaxLength(50)]
        public string Source { get; set; }

        [Required]
        [MaxLength(50)]
        public string Action { get; set; }

        /// <summary>
        /// Message is capped at 400 characters; longer detail goes in the optional Description,
        /// capped at 4000.
        /// </summary>
        [Required]
        [MaxLength(400)]
        public string Message { get; set; }

        [MaxLength(4000)]
        public string Description { get; set; }

        #endregion
    }
}
