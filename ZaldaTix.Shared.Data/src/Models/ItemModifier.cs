/*
 * Company-scoped link that attaches a ModifierGroup directly to one Item. It has the same display
 * and selection fields as ItemCategoryModifier, and both Guid foreign keys are required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ItemModifier : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemModifierID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }
        [Required]
        public Guid ModifierGroupID { get; set; }
        public ModifierGroup ModifierGroup { get; set; }
        public string DisplayName { get; set; }
        public bool IsRequired { get; set; }
        public bool HasAssociatedCost { get; set; }
        /// <summary>
        /// Both limits are nullable, so each can be left unset independently of the other.
        /// </summary>
        public int? MaxSelectedOptions { get; set; }
        public int? MinSelectedOptions { get; set; }
        public bool IsActive { get; set; }
    }
}
