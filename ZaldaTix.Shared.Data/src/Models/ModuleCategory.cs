/*
 * A global lookup of module categories, keyed by an int that the caller sets because the database
 * does not generate it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class ModuleCategory : EntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ModuleCategoryID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
