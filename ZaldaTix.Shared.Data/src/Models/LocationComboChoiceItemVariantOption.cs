/*
 * Location-scoped row holding a decimal PriceAdd for one combo choice item variant option. The
 * option is referenced by a required Guid, without a navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationComboChoiceItemVariantOption : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationComboChoiceItemVariantOptionID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ComboChoiceItemVariantOptionID { get; set; }
        public decimal PriceAdd { get; set; }
    }
}
