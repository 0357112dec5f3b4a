/*
 * Maps a company item category. A category can nest under a parent category, link to revenue,
 * cost-of-goods and inventory accounts, and carry an image URL. It collects its items,
 * subcategories, location links, category modifiers and unsellable periods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class ItemCategory : TenantSoftDeleteEntityBase 
    {
        [Key]
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ItemCategoryID { get; set; } = Guid.NewGuid();

        [Required]
        [MaxLength(60)]
        public string Name { get; set; }

        [MaxLength(250)]
        public string Description { get; set; }

        /// <summary>
        /// A self-reference: a category whose ParentCategoryID is null has no parent category.
        /// </summary>
        public Guid? ParentCategoryID { get; set; }
        public ItemCategory ParentCategory { get; set; }

        public Guid? RevenueAccountID { get; set; }
        public Account RevenueAccount { get; set; }

        public Guid? COGSAccountID { get; set; }
        public Account COGSAccount { get; set; }

        public Guid? InventoryAccountID { get; set; }
        public Account InventoryAccount { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// These three collections are not virtual, unlike Items and Unsellables, so lazy-loading
        /// proxies would not load them on access.
        /// </summary>
        public ICollection<LocationItemCategory> LocationItemCategories { get; set; }
        public ICollection<ItemCategory> ItemSubCategories { get; set; }
        public ICollection<ItemCategoryModifier> ItemCategoryModifiers { get; set; }

        public virtual ICollection<Item> Items { get; set; } 
        public virtual ICollection<UnsellableDuration> Unsellables { get; set; }
    }
}
