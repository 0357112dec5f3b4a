/*
 * Stores one user's language and theme choices, linked to the user by ApplicationUserId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class UserPreference : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid UserPreferenceId { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ApplicationUserId { get; set; }
        /// <summary>
        /// This attribute binds ApplicationUser to ApplicationUserId; Language and Theme have no
        /// enforced format or set of values.
        /// </summary>
        [ForeignKey(nameof(ApplicationUserId))]
        public ApplicationUser ApplicationUser { get; set; }
        public string Language { get; set; }
        public string Theme { get; set; }
    }
}
