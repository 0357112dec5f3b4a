/*
 * Location-scoped availability flag for one ItemVariantGroupOption, and the element type of that
 * option's LocationItemVariantGroupOptions collection. IsAvailableForSelection is false on new
 * instances unless it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationItemVariantGroupOption : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationItemVariantGroupOptionID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemVariantGroupOptionID { get; set; }
        public bool IsAvailableForSelection { get; set; }
    }
}
