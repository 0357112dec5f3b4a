/*
 * Maps a subdomain to a company and, optionally, a location, with a name and a note; only the
 * location has a navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class TenantIdentifier : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid TenantIdentifierID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Note { get; set; }
        public string SubDomain { get; set; }
        public Guid? CompanyID { get; set; }
        public Guid? LocationID { get; set; }
        /// <summary>
        /// Binds the Location navigation to LocationID explicitly; a null LocationID leaves it
        /// unset.
        /// </summary>
        [ForeignKey(nameof(LocationID))]
        public Location Location { get; set; }
    }
}
