/*
 * Location-scoped tax settings for an item category. ItemCategoryID has no navigation, the
 * optional TaxID links to Tax, and IsTaxInclusive may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Location)]
    public class LocationItemCategory : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid LocationItemCategoryID { get; set; } = Guid.NewGuid();
        [Required]
        public Guid ItemCategoryID { get; set; }
        public Guid? TaxID { get; set; }
        public Tax Tax { get; set; }
        public bool? IsTaxInclusive { get; set; }
    }
}
