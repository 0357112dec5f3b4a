/*
 * Maps a company item that can be sold, tracked in stock, used as an ingredient or modifier, or
 * act as a variant of a base item. It links to a unit of measure, an optional category and
 * optional revenue, cost-of-goods and inventory accounts. Many child rows refer to it, such as
 * location, inventory, unit, menu and combo records. BuildSearchTerms flattens the item's ID, name
 * and description into one lowercase string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Item : TenantSoftDeleteEntityBase 
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemID { get; set; } = Guid.NewGuid();

        [Required]
        public int UOMID { get; set; }

        public UOM UOM { get; set; }

        [Required]
        public bool IsItemVariant { get; set; }

        public string CombinationIndices { get; set; }

        /// <summary>
        /// A self-reference to another Item; null means this item has no base item.
        /// </summary>
        public Guid? BaseItemID { get; set; }
        public Item BaseItem { get; set; }
        public CompositeItemType CompositeItemType { get; set; }

        public string ImageUrl { get; set; }

        [Required]
        public bool IsActive { get; set; }

        public Guid? CategoryID { get; set; }
        public ItemCategory Category { get; set; }

        public string SKU { get; set; }

        [Required]
        public bool IsSellable { get; set; }

        [Required]
        public bool IsTrackedInventoryItem { get; set; }
        
        public bool IsPerishable { get; set; }

        [Required]
        [MaxLength(150)]
        public string Name { get; set; }

        [MaxLength(60)]
        public string DisplayName { get; set; }

        [MaxLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// MaxLength without a number removes the length limit, so the image bytes go into an
        /// unbounded column.
        /// </summary>
        [MaxLength]
        public byte[] Image { get; set; }

        public Guid? RevenueAccountID { get; set; }
        public Account RevenueAccount { get; set; }

        public Guid? COGSAccountID { get; set; }
        public Account COGSAccount { get; set; }

        public Guid? InventoryAccountID { get; set; }
        public Account InventoryAccount { get; set; }

        public bool IsUseAsIngredient { get; set; }
        public bool IsUseAsModifier { get; set; }
        
        public virtual ICollection<LocationItem> LocationItems { get; set; }
        public virtual ICollection<UnsellableDuration> Unsellables { get; set; }
        public virtual ICollection<InventoryHistory> InventoryHistories { get; set; } 
        public virtual ICollection<Item> ItemVariations { get; set; }
        public virtual ICollection<ItemVariantGroup> ItemVariantGroups { get; set; }
        public virtual ICollection<InventoryAdjustmentLine> InventoryAdjustmentLines { get; set; }
        
        /// <summary>
        /// Item has two collections of ItemUnit, so InverseProperty pairs this one with
        /// ItemUnit.Item and the next with ItemUnit.ElementItem. Without it EF could not tell the
        /// two relationships apart.
        /// </summary>
        [InverseProperty("Item")]
        public virtual ICollection<ItemUnit> ItemUnits { get; set; }

        [InverseProperty("ElementItem")]
        public virtual ICollection<ItemUnit> ElementOfItemUnits { get; set; }
        
        public virtual ICollection<ItemModifier> ItemModifiers { get; set; } 
        public virtual ICollection<ModifierOption> ModifierOptions { get; set; } 
        
        public virtual ICollection<MenuItem> MenuItems { get; set; } 
        public virtual ICollection<ComboChoice> ComboChoices { get; set; } 
        public virtual ICollection<ItemOrderChannel> ItemOrderChannels { get; set; } 

        /// <summary>
        /// Joins ItemID, Name and Description with single spaces and lowercases the result using
        /// the current culture. A null Name or Description becomes an empty string. For example,
        /// Name "Iced Latte" with a null Description gives the ID, then " iced latte ", ending in a
        /// space. The Guid's default format is already lowercase hex with hyphens.
        /// </summary>
        public string BuildSearchTerms()
        {
            return string.Format("{0} {1} {2}", ItemID, Name, Description).ToLower();
        }
    }
   
}
