/*
 * Defines a company-scoped ledger account entity with a Guid key created in code, descriptive
 * fields, an optional currency and a required account type. It also holds inverse navigation
 * collections from items, item categories and payment settings that point at it in revenue, COGS,
 * inventory, round-off and payment roles. Two unmapped summary properties flatten the item and
 * item-category collections into name lists with repeats removed. They only see navigations that
 * are loaded, and a null collection adds no names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Company)]
    public class Account : TenantSoftDeleteEntityBase
    {
        #region Properties
        /// <summary>
        /// The database does not generate this key, so the initializer supplies it and a new
        /// Account has its ID before it is saved.
        /// </summary>
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid AccountID { get; set; } = Guid.NewGuid();
        public string Note { get; set; }
        [Required]
        public string Name { get; set; }
        public Guid CreateUser { get; set; }
        public bool InActive { get; set; }
        public string Description { get; set; }
        public int? CurrencyID { get; set; }
        public Currency Currency { get; set; }
        [Required]
        public Guid AccountTypeID { get; set; }
        public AccountType AccountType { get; set; }
        [Required]
        public string Code { get; set; }
        public bool Reconcile { get; set; }
        #endregion

        #region Summaries
        /// <summary>
        /// Not stored; it is recomputed on each read from the three item navigations. Example:
        /// revenue items A and B plus inventory item B yield A and B once each, because Distinct
        /// drops the repeated B.
        /// </summary>
        [NotMapped]
        public ICollection<string> UsedInItems
        {
            get
            {
                return this.getNames(this.RevenueItem)
                        .Concat(this.getNames(this.COGSItem))
                        .Concat(this.getNames(this.InventoryItem))
                        .Distinct().ToArray();
            }
        }

        /// <summary>
        /// Works like UsedInItems over the three item-category roles, so a category used for both
        /// revenue and COGS is listed once.
        /// </summary>
        [NotMapped]
        public ICollection<string> UsedInItemCategories
        {
            get
            {
                return this.getNames(this.RevenueItemCategory)
                            .Concat(this.getNames(this.COGSItemCategory))
                            .Concat(this.getNames(this.InventoryItemCategory))
                            .Distinct().ToArray();
            }
        }
        #endregion

        #region ItemCategory
        /// <summary>
        /// Each InverseProperty pairs this collection with one named Account reference on
        /// ItemCategory or Item, so each role maps as its own relationship rather than one shared
        /// link.
        /// </summary>
        [InverseProperty(nameof(ItemCategory.RevenueAccount))]
        public virtual ICollection<ItemCategory> RevenueItemCategory { get; set; }

        [InverseProperty(nameof(ItemCategory.COGSAccount))]
        public virtual ICollection<ItemCategory> COGSItemCategory { get; set; }

        [InverseProperty(nameof(ItemCategory.InventoryAccount))]
        public virtual ICollection<ItemCategory> InventoryItemCategory { get; set; }

        [InverseProperty(nameof(Item.RevenueAccount))]
        public virtual ICollection<Item> RevenueItem { get; set; }

        [InverseProperty(nameof(Item.COGSAccount))]
        public virtual ICollection<Item> COGSItem { get; set; }

        [InverseProperty(nameof(Item.InventoryAccount))]
        public virtual ICollection<Item> InventoryItem { get; set; }

        public virtual ICollection<Tax> LiabilityTaxes { get; set; }

        [InverseProperty(nameof(PaymentSetting.RoundOffAccount))]
        public virtual ICollection<PaymentSetting> PaymentRoundOff { get; set; }

        [InverseProperty(nameof(PaymentSetting.PaymentAccount))]
        public virtual ICollection<PaymentSetting> PaymentSettings { get; set; }

        /// <summary>
        /// Returns an empty array for a null collection, so an unloaded navigation adds nothing to
        /// the summaries instead of throwing.
        /// </summary>
        private string[] getNames(ICollection<ItemCategory> c)
        {
            if (c == null)
                return new string[] { };
            return c.Select(e => e.Name).ToArray();
        }
        private string[] getNames(ICollection<Item> c)
        {
            if (c == null)
                return new string[] { };
            return c.Select(e => e.Name).ToArray();
        }
        #endregion
    }
}
