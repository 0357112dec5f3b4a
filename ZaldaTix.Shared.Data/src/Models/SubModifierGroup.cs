/*
 * A named subgroup under one modifier group, bound through the required ModifierGroupID and its
 * ModifierGroup navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class SubModifierGroup : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid SubModifierGroupID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// [Required] does not reject Guid.Empty, so an unset parent appears as an empty ID.
        /// </summary>
        [Required]
        public Guid ModifierGroupID { get; set; }
        public ModifierGroup ModifierGroup { get; set; }
        public string Name { get; set; }
    }
}
