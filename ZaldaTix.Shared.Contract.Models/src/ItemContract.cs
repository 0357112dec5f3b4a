using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Item with its parent category ids, the spans when it cannot be sold and the modifier groups
    /// that apply to it.
    /// </summary>
    public class ItemContract : ItemBaseContract
    {
        public List<Guid> ParentCategoryIds { get; set; }
        public List<UnsellableDurationContract> UnsellableDurations { get; set; }
        /// <summary>
        /// Price, cost and tax of the item at the location (ProductService, IngredientService).
        /// </summary>
        public List<LocationItemContract> LocationItems { get; set; }
        public List<ItemModifierContract> ItemModifiers { get; set; }
    }
}
