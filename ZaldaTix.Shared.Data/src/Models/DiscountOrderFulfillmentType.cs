/*
 * Joins a Discount to an OrderFulfillmentType. The fulfillment type key is an int while the
 * discount key is a Guid, so each column must match the key type of the entity it refers to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class DiscountOrderFulfillmentType : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DiscountOrderFulfillmentTypeID { get; set; } = Guid.NewGuid();

        public Guid DiscountID { get; set; }
        public Discount Discount { get; set; }

        public int OrderFulfillmentTypeID { get; set; }
        public OrderFulfillmentType OrderFulfillmentType { get; set; }
    }
}
