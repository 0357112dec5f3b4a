/*
 * Joins a Discount to one ItemCategory by two Guid keys, with ComponentType recording the part the
 * category plays. The keys carry no attributes, so EF naming convention ties them to the Discount
 * and ItemCategory navigations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class DiscountItemCategory : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DiscountItemCategoryID { get; set; } = Guid.NewGuid();

        public Guid DiscountID { get; set; }
        public Discount Discount { get; set; }

        public Guid ItemCategoryID { get; set; }
        public ItemCategory ItemCategory { get; set; }
        
        public DiscountComponentType ComponentType { get; set; }
    }
}
