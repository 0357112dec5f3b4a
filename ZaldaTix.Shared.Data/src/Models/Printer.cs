/*
 * A network printer at a location, addressed by IP and port strings, with a status and an optional
 * image.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class Printer : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid PrinterID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string Description { get; set; }
        public PrinterStatus Status { get; set; }
        /// <summary>
        /// MaxLength with no argument leaves the byte array with no length limit, so large images
        /// fit.
        /// </summary>
        [MaxLength]
        public byte[] Image { get; set; }
    }
}
