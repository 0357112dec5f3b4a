/*
 * A named menu marked DataScope.Company, holding default background and text colors for its items
 * and the MenuItem entries it contains.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Menu : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid MenuID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string DefaultMenuItemBGColor { get; set; }
        public string DefaultMenuItemTextColor { get; set; }
        /// <summary>
        /// Stored as a flag only; nothing in this class handles user-defined menus differently.
        /// </summary>
        public bool IsUserDefinedMenu { get; set; }
        public virtual ICollection<MenuItem> MenuItems { get; set; }
    }
}
