/*
 * Joins a Discount to one Item by two Guid keys. ComponentType records the part the item plays in
 * that discount, and separate rows can join the same pair under different component types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class DiscountItem : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DiscountItemID { get; set; } = Guid.NewGuid();

        public Guid DiscountID { get; set; }
        public Discount Discount { get; set; }

        public Guid ItemID { get; set; }
        public Item Item { get; set; }

        public DiscountComponentType ComponentType { get; set; }
    }
}
