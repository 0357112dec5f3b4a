/*
 * Describes one company discount: its type and value, what it applies to, a minimum requirement,
 * optional buy-and-get quantities, a chained next-order discount and an optional time window.
 * Child rows point back by DiscountID to narrow it: DiscountItem to items, DiscountItemCategory to
 * categories, DiscountOrderChannel to channels and DiscountOrderFulfillmentType to fulfillment
 * types. LocationDiscounts ties the discount to locations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Discount : TenantSoftDeleteEntityBase
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid DiscountID { get; set; } = Guid.NewGuid();

        [Required]
        public string Name { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public DiscountType Type { get; set; }

        public DiscountLevel Level { get; set; }

        public decimal Value { get; set; }
        
        public DiscountAppliesTo AppliesTo { get; set; }

        public DiscountMinimumRequirement MinRequirement { get; set; }

        public decimal MinRequirementValue { get; set; }

        /// <summary>
        /// Nullable, so a discount without a buy-and-get rule can leave the source unset. BuyQty
        /// and GetQty are plain ints that default to 0.
        /// </summary>
        public DiscountBuyItemFrom? BuyAnyItemFrom { get; set; }
        
        public int BuyQty { get; set; }

        public DiscountGetItemFrom? GetAnyItemFrom { get; set; }

        public int GetQty { get; set; }
        
        public DiscountGetDiscountType GetAtDiscountType { get; set; }
        
        public Guid? NextOrderDiscountID { get; set; }

        /// <summary>
        /// A self-reference: the attribute names NextOrderDiscountID as the key, so a discount can
        /// point at another Discount row. When that ID is null it points at none.
        /// </summary>
        [ForeignKey("NextOrderDiscountID")]
        public Discount NextOrderDiscount { get; set; }

        public bool IsCombinable { get; set; }

        public bool IsAutomaticDiscount { get; set; }

        public bool IsTimedEventDiscount { get; set; }

        /// <summary>
        /// Days, times and dates are kept as plain strings, and the model applies no check to their
        /// format.
        /// </summary>
        public string DaysOfWeek { get; set; }

        public bool IsAllDayEvent { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public bool IsIndefinitelyDuration { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public virtual ICollection<DiscountItem> DiscountItems { get; set; }
        
        public virtual ICollection<DiscountItemCategory> DiscountItemCategories { get; set; }

        public virtual ICollection<DiscountOrderChannel> OrderChannels { get; set; }

        public virtual ICollection<DiscountOrderFulfillmentType> OrderFulfillmentTypes { get; set; }

        public virtual ICollection<LocationDiscount> LocationDiscounts { get; set; }
    }
}
