/*
 * Location-scoped price add-on and availability flag for one modifier option. The option is
 * referenced by a required Guid with no navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationModifierOption : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationModifierOptionID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ModifierOptionID { get; set; }
        /// <summary>
        /// A decimal amount that starts at zero on new instances.
        /// </summary>
        public decimal PriceAdd { get; set; }
        public bool IsAvailableForSelection { get; set; }
    }
}
