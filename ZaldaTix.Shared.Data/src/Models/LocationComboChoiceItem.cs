/*
 * Location-scoped row that stores a decimal PriceAdd for one combo choice item. That item is
 * referenced only by a required Guid, with no navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationComboChoiceItem : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationComboChoiceItemID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ComboChoiceItemID { get; set; }
        public decimal PriceAdd { get; set; }
    }
}
