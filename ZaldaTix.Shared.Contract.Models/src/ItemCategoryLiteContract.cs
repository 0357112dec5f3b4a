using System;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Item category with the tax of its first location row.
    /// </summary>
    [MapFrom(typeof(ItemCategory))]
    public class ItemCategoryLiteContract
    {
        public Guid ItemCategoryID { get; set; }
        public string Name { get; set; }
        public Guid? TaxID { get; set; }
        public bool IsTaxInclusive { get; set; }
    }
}
