/*
 * One choice within a variant group, with a name, description and sort position, plus its
 * item-level option links and the modifier groups attached to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class VariantOption : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid VariantOptionID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid VariantGroupID { get; set; }
        public VariantGroup VariantGroup { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// No uniqueness rule applies here, so two options in a group can share a SortNumber.
        /// </summary>
        public int SortNumber { get; set; }
        public virtual ICollection<ItemVariantGroupOption> ItemVariantGroupOptions { get; set; }
        public virtual ICollection<VariantOptionModifier> VariantOptionModifiers { get; set; }
    }
}
