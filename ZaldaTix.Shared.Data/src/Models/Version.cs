/*
 * Global-scope entity that stores one version as separate Major, Minor and Patch numbers plus a
 * Prerelease flag. The database does not generate VersionID, so callers must set it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class Version : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int VersionID { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Patch { get; set; }
        public bool Prerelease { get; set; }
    }
}
