using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Represents a group of modifier options
    /// </summary>
    [DataScope(DataScope.Company)]
    public class ModifierGroup : TenantSoftDeleteEntityBase
    {
        /// <summary>
        /// Constructor for ef
        /// </summary>
        public ModifierGroup() { }

        /// <summary>
        /// Name of entity, used as code
        /// </summary>
        [Required, MaxLength(60)]
        public string Name { get; set; }

        /// <summary>
        /// Option type of modifier group
        /// </summary>
        public ModifierGroupOptionType OptionType { get; set; }

        /// <summary>
        /// Nullable collections; they stay null unless the query includes them or lazy loading is
        /// configured.
        /// </summary>
        public virtual ICollection<SubModifierGroup> SubGroups { get; set; }
        public virtual ICollection<ModifierOption> ModifierOptions { get; set; }

        /// <summary>
        /// Each collection is a mapping that attaches this group at one level: item category, item,
        /// or variant option.
        /// </summary>
        public virtual ICollection<ItemCategoryModifier> ItemCategoryModifiers { get; set; }
        public virtual ICollection<ItemModifier> ItemModifiers { get; set; }
        public virtual ICollection<VariantOptionModifier> VariantOptionModifiers { get; set; }
        /// <summary>
        /// Links where this group is attached under a modifier option, which is how nested
        /// sub-modifier groups are configured.
        /// </summary>
        public virtual ICollection<ModifierOptionModifier> ModifierOptionModifiers { get; set; } // For sub modifier group configuration

        /// <summary>
        /// Primary key of entity
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning ModifierGroupID when syncing from cloud
        public Guid ModifierGroupID { get; set; } = Guid.NewGuid();
    }
}
