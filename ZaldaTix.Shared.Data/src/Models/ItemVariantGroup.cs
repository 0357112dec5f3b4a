/*
 * Company-scoped link of a VariantGroup to an Item, ordered by SortNumber. It owns
 * ItemVariantGroupOption rows, which point back through their ItemVariantGroupID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ItemVariantGroup : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemVariantGroupID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemID { get; set; }
        public Item Item { get; set; }
        [Required]
        public Guid VariantGroupID { get; set; }
        public VariantGroup VariantGroup { get; set; }
        public int SortNumber { get; set; }
        /// <summary>
        /// Declared virtual, which lets EF lazy-loading proxies fill it when that is enabled;
        /// otherwise it is null until EF loads or fixes up related rows.
        /// </summary>
        public virtual ICollection<ItemVariantGroupOption> ItemVariantGroupOptions { get; set; }
    }
}
