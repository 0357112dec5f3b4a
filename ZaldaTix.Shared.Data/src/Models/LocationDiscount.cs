/*
 * Location-scoped switch for one discount: a required DiscountID Guid with no navigation, plus
 * IsActive, which is false on new instances.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationDiscount : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationDiscountID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid DiscountID { get; set; }
        public bool IsActive { get; set; }
    }
}
