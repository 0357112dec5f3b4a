/*
 * Grants or denies one module action to one user; IsDeny marks the row as a denial rather than a
 * grant.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class UserPermission : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid UserPermissionID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ApplicationUserId { get; set; }
        /// <summary>
        /// Only the action has a navigation here; the user is referenced by ApplicationUserId
        /// alone.
        /// </summary>
        [Required]
        public int ModuleActionID { get; set; }
        public ModuleAction ModuleAction { get; set; }
        public bool IsDeny { get; set; }
    }
}
