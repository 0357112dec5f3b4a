using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Item category with its location tax, item count and linked modifiers.
    /// </summary>
    public class ItemCategoryContract : ItemCategoryBaseContract
    {
        public bool IsTaxInclude { get; set; }
        public int ItemCount { get; set; }
        public List<LinkedModifierContract> Modifiers { get; set; }
        public TaxContract SaleTax { get; set; }
    }
}
