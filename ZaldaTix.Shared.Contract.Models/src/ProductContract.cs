/*
 * Product view of an item. Its price, cost, tax, stock levels and availability are read from the
 * first LocationItems entry rather than stored on the contract; with no entry, they fall back to
 * zero, false or null. LocationItems and ItemOrderChannels are left out of JSON, so clients see
 * only the derived values. Variations nest the same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(Item))]
    public class ProductContract : BaseContract
    {
        public Guid ItemID { get; set; }
        public int UOMID { get; set; }
        public bool IsActive { get; set; }
        public Guid? CategoryID { get; set; }
        public string SKU { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// FirstOrDefault takes whichever entry comes first in the collection, so with several
        /// locations these values depend on that order.
        /// </summary>
        public decimal Cost => LocationItems?.FirstOrDefault()?.Cost ?? 0m;
        public bool IsTaxInclusive => LocationItems?.FirstOrDefault()?.IsTaxInclusive ?? false;
        public decimal Price => LocationItems?.FirstOrDefault()?.Price ?? 0m;
        public float SafetyStockQuantity => LocationItems?.FirstOrDefault()?.SafetyStockLevel ?? 0;
        public float OnHandQuantity => LocationItems?.FirstOrDefault()?.StockUnits ?? 0;
        public bool IsAvailableForSelection => LocationItems?.FirstOrDefault()?.IsAvailableForSelection ?? false;
        public bool IsTrackedInventoryItem { get; set; }
        /// <summary>
        /// Unlike its neighbours, this has no null guard, so ItemOrderChannels must be set before
        /// it is read. IDs come back sorted ascending; for example, channels 3 and 1 give 1, 3.
        /// </summary>
        public List<int> OrderChannelIds => ItemOrderChannels.Select(e => e.OrderChannelID).OrderBy(e => e).ToList();
        public CompositeItemType CompositeItemType { get; set; }
        public TaxContract Tax => LocationItems?.FirstOrDefault()?.Tax;
        public Guid? BaseItemID { get; set; }
        public string CombinationIndices { get; set; }
        public List<ProductContract> ItemVariations { get; set; }
        public List<POSVariantGroup> VariantGroups { get; set; }

        /// <summary>
        /// Hidden from JSON; it only feeds the derived properties above.
        /// </summary>
        [JsonIgnore]
        public ICollection<LocationItemContract> LocationItems { get; set; }

        [JsonIgnore]
        public ICollection<ItemOrderChannel> ItemOrderChannels { get; set; }
        
    }
}
