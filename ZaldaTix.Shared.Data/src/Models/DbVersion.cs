/*
 * Stores a named database version. VersionID is a string key with no default and no database
 * generation, so the caller must set it before saving.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [Table("DbVersion")]
    public class DbVersion : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string VersionID { get; set; }

        public string Name { get; set; }        
    }  
}
