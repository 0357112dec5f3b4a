/*
 * Company-scoped choice of one VariantOption within an ItemVariantGroup. Its per-location rows are
 * held in LocationItemVariantGroupOptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ItemVariantGroupOption : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemVariantGroupOptionID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Required foreign key to the parent group. No navigation back is declared here, only the
        /// parent's collection.
        /// </summary>
        [Required]
        public Guid ItemVariantGroupID { get; set; }
        [Required]
        public Guid VariantOptionID { get; set; }
        public VariantOption VariantOption { get; set; }
        public virtual ICollection<LocationItemVariantGroupOption> LocationItemVariantGroupOptions { get; set; }
    }
}
