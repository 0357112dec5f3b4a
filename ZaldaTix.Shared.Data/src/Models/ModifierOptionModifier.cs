using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    /// <summary>
    /// Company-scoped mapping that attaches a ModifierGroup beneath a ModifierOption, giving nested
    /// modifier choices.
    /// </summary>
    [DataScope(DataScope.Company)]
    public class ModifierOptionModifier : TenantSoftDeleteEntityBase
    {
        /// <summary>
        /// Constructor for EF.
        /// </summary>
        public ModifierOptionModifier() { }

        /// <summary>
        /// Foreign key of the <see cref="ModifierOption"/> this belongs to
        /// </summary>
        [Required]
        public Guid ModifierOptionID { get; set; }
        /// <summary>
        /// <see cref="ModifierOption"/> this belongs to
        /// </summary>
        public ModifierOption ModifierOption { get; set; }

        /// <summary>
        /// Foreign key of the <see cref="ModifierGroup"/> that this modifier contains
        /// </summary>
        [Required]
        public Guid ModifierGroupID { get; set; }
        /// <summary>
        /// <see cref="ModifierGroup"/> that this modifier contains
        /// </summary>
        public ModifierGroup OptionModifierGroup { get; set; }

        /// <summary>
        /// Do not display this field on POS, instead show name of the option modifier group
        /// </summary>
        [MaxLength(60)]
        public string DisplayName { get; set; }


        /// <summary>
        /// Is it mandatory to select from this modifier ?
        /// </summary>
        [Required]
        public bool IsRequired { get; set; }

        /// <summary>
        /// Does selecting an option have an associated cost ?
        /// </summary>
        [Required]
        public bool HasAssociatedCost { get; set; }

        /// <summary>
        /// Null places no upper limit on selections; when both are set, keep the maximum at or
        /// above the minimum.
        /// </summary>
        public int? MaxSelectedOptions { get; set; }

        /// <summary>
        /// Null places no lower limit; IsRequired should be consistent with a minimum of at least
        /// one.
        /// </summary>
        public int? MinSelectedOptions { get; set; }

        /// <summary>
        /// Is this modifier activated ?
        /// </summary>
        [Required]
        public bool IsActive { get; set; }

        /// <summary>
        /// Primary key of entity
        /// </summary>
        [Required, Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)] // We are reassigning ModifierOptionModifierID when syncing from cloud
        public Guid ModifierOptionModifierID { get; set; } = Guid.NewGuid();
    }
}
