/*
 * Combo item contract mapped to and from Item. It holds the combo's choice slots, per-location
 * pricing, menu placement and order channels as child contract lists.
 */
using System;
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// A combo: an item with choice slots and a location price.
    /// </summary>
    [MapFrom(typeof(Item))]
    [MapTo(typeof(Item))]
    public class ComboContract
    {
        public Guid ItemID { get; set; }
        public string Name { get; set; }
        public string SKU { get; set; }
        public int UOMID { get; set; }
        public bool IsActive { get; set; }
        public List<ComboChoiceContract> ComboChoices { get; set; }
        public List<LocationItemContract> LocationItems { get; set; }
        public List<MenuItemContract> MenuItems { get; set; }
        public List<ItemOrderChannelContract> ItemOrderChannels { get; set; }
    }
}
