/*
 * A named group of variant options, with a display name, the options it contains and the
 * ItemVariantGroup links that attach it to items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class VariantGroup : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid VariantGroupID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// VariantOption rows join this group through their VariantGroupID.
        /// </summary>
        public virtual ICollection<VariantOption> VariantOptions { get; set; }
        public virtual ICollection<ItemVariantGroup> ItemVariantGroups { get; set; }
    }
}
