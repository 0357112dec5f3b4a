/*
 * A global lookup that pairs a Windows time zone ID with its display name, keyed by an int the
 * caller sets.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class TimeZoneInformation : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int TimeZoneInformationID { get; set; }
        public string WindowsTimeZoneID { get; set; }
        public string DisplayName { get; set; }
    }
}
