/*
 * Grants one module action to an application role by linking ApplicationRoleId and ModuleActionID,
 * each with its navigation, and is marked DataScope.Company.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class RolePermission : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid RolePermissionID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ApplicationRoleId { get; set; }
        public ApplicationRole ApplicationRole { get; set; }
        /// <summary>
        /// Nothing here prevents two rows with the same role and action.
        /// </summary>
        [Required]
        public int ModuleActionID { get; set; }
        public ModuleAction ModuleAction { get; set; }
    }
}
