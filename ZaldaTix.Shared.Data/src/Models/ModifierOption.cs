using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Represents a modifier option to be applied to an item or modifier option
    /// </summary>
    [DataScope(DataScope.Company)]
    public class ModifierOption : TenantSoftDeleteEntityBase
    {
        /// <summary>
        /// Constructor for EF
        /// </summary>
        public ModifierOption() { }

        /// <summary>
        /// Foreign key of the <see cref="ModifierGroup"/> that groups this option
        /// </summary>
        [Required]
        public Guid ModifierGroupID { get; set; }
        /// <summary>
        /// <see cref="ModifierGroup"/> that groups this option
        /// </summary>
        public ModifierGroup ModifierGroup { get; set; }

        /// <summary>
        /// Foreign key of the sub-<see cref="ModifierGroup"/> that this option contains
        /// </summary>
        public Guid? SubModifierGroupID { get; set; }
        /// <summary>
        /// Sub-<see cref="ModifierGroup"/> that this option contains
        /// </summary>
        public SubModifierGroup SubModifierGroup { get; set; }

        /// <summary>
        /// Display name of this option
        /// </summary>
        [MaxLength(60)]
        public string DisplayName { get; set; }
        /// <summary>
        /// Type of the option
        /// </summary>
        public ModifierOptionType Type { get; set; }
        /// <summary>
        /// Product quantity given to customer when selecting this option, nullable
        /// </summary>
        public float? Quantity { get; set; }

        /// <summary>
        /// Foreign key of the <see cref="Item"/> given to customer when selecting this option, nullable
        /// </summary>
        public Guid? ItemID { get; set; }
        /// <summary>
        /// <see cref="Item"/> given to customer when selecting this option, nullable
        /// </summary>
        public Item Item { get; set; }
        /// <summary>
        /// Indicator of selection by default
        /// </summary>
        [Required]
        public bool IsDefaultOption { get; set; }
        /// <summary>
        /// Optional number used for sorting
        /// </summary>
        public int SortNumber { get; set; }

        /// <summary>
        /// Mapping entities of this option to different locations
        /// </summary>
        public ICollection<LocationModifierOption> LocationModifierOptions { get; set; }
        /// <summary>
        /// Order lines that contain this modifier option
        /// </summary>
        public ICollection<OrderLineModifier> OrderLineModifiers { get; set; }
        /// <summary>
        /// Modifier groups nested under this option; OptionModifierGroup on each entry names the
        /// group that is shown.
        /// </summary>
        public virtual ICollection<ModifierOptionModifier> ModifierOptionModifiers { get; set; }

        /// <summary>
        /// Primary key of entity
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning modifierOptionID when syncing from cloud
        public Guid ModifierOptionID { get; set; } = Guid.NewGuid();
    }
}
