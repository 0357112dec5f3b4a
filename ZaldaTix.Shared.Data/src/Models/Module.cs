/*
 * Describes an installable module with its category, version, enabled state and display data such
 * as name, author, icon and descriptions.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class Module : EntityBase
    {
        /// <summary>
        /// The key is an int that the database does not generate, so each Module needs its ModuleID
        /// set explicitly; left unset it stays 0.
        /// </summary>
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ModuleID { get; set; }
        /// <summary>
        /// CreateDate may be null, while InstallDateTime always holds a value and keeps its UTC
        /// offset.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public DateTimeOffset InstallDateTime { get; set; }
        public int VersionID { get; set; }
        public int ModuleCategoryID { get; set; }
        public ModuleCategory ModuleCategory { get; set; }
        public bool Enabled { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string Icon { get; set; }
        public string State { get; set; }
        public string LatestVersion { get; set; }
        public string ShortDesc { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
