using System;
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Discount with its kind and the ids of what it applies to, buys and gets.
    /// </summary>
    public class DiscountContract : DiscountBaseContract
    {
        public DiscountType Type { get; set; }
        public DiscountAppliesTo AppliesTo { get; set; }
        public List<Guid> ApplyToIds { get; set; }
        public List<Guid> BuyIds { get; set; }
        public List<Guid> GetIds { get; set; }
        public List<int> OrderChannelIds { get; set; }
        public List<int> FulfillmentIds { get; set; }
        public bool IsActive { get; set; }
    }
}
