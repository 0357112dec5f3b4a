/*
 * Seeds the catalog from an import CSV in four committed stages: base items, variant groups with
 * their options, variant items, and inventory adjustments. Each stage is saved before the next,
 * because the later stages look up the base items and options by name in the database. Categories,
 * taxes, accounts, units, vendors, order channels and variant options must already exist. Lookups
 * made with Single throw when a name is missing or appears twice. A failure in any stage is
 * written to the console and rethrown.
 */
using Microsoft.Extensions.Configuration;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.Data.DataContexts;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {

        /// <summary>
        /// Flag columns are compared to the exact strings YES and NO, so the comparison is
        /// case-sensitive and a value of yes counts as not YES.
        /// </summary>
        public async Task SeedProductsAsync()
        {
            try
            {
                // The file is parsed once; every later stage filters this same list.
                var csvItems = ParseProductsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_PRODUCTS.csv", false));

                // Base items are only collected during the loop and added to the context in one
                // batch afterwards.
                var itemsToSeed = new List<Item>();

                // Variant items wait until the groups are saved, then are added in their own
                // batch.
                var itemVariantsToSeed = new List<Item>();
                var inventoryAdjustments = new List<InventoryAdjustment>();

                // Rows marked "NO" are base products; any other value, including empty, is neither
                // a base nor a variant and is skipped.
                foreach (var itemCSV in csvItems.Where(p => p.IsItemVariant == "NO"))
                {
                    // An unknown category name leaves Category null, which also makes the
                    // category-based account and tax fallbacks below yield null. Two categories
                    // with the same name throw.
                    var category = this._context
                        .ItemCategories
                        .SingleOrDefault(c => c.Name == itemCSV.CategoryName);

                    // Null when the column is empty or names no tax. The location item then takes
                    // the tax of the category's single LocationItemCategory, and Single throws if
                    // the category has none or several. With an empty IsTaxInclusive column, the
                    // flag is false when neither tax exists and is otherwise copied from that
                    // category entry, even when the row's own tax was found.
                    var tax = this._context
                        .Taxes
                        .SingleOrDefault(t => t.Name == itemCSV.SalesTaxName);

                    var orderChannels = new List<ItemOrderChannel>();

                    // An empty flag counts as "YES", so items go to both channels unless a column
                    // explicitly says otherwise.
                    if (itemCSV.IsAvailableInPOS == "YES" || string.IsNullOrEmpty(itemCSV.IsAvailableInPOS))
                    {
                        // The POS and Menu.Live channels are looked up with Single, so each must
                        // exist exactly once whenever a row asks for it.
                        orderChannels.Add(
                            new ItemOrderChannel()
                            {
                                OrderChannel = this._context
                                    .OrderChannels
                                    .Single(c => c.Name == "POS")
                            });
                    }

                    // Checked independently of POS. A row with both flags empty or YES gets two
                    // channels; a row with both set to anything else gets none.
                    if (itemCSV.IsAvailableInMenuLive == "YES" || string.IsNullOrEmpty(itemCSV.IsAvailableInMenuLive))
                    {
                        orderChannels.Add(
                            new ItemOrderChannel()
                            {
                                OrderChannel = this._context
                                    .OrderChannels
                                    .Single(c => c.Name == "Menu.Live")
                            });
                    }

                    // Empty text columns are stored as null. IsTrackedInventoryItem and
                    // IsPerishable are true only for YES, while IsActive is also true when the
                    // column is empty. An empty account code takes the category's account, and a
                    // code matching no account leaves it null. Each base item gets exactly one
                    // LocationItem, which the variant stage relies on. The image is read from the
                    // Images folder only when a file name is given.
                    var itemToSeed = new Item
                    {
                        Name = itemCSV.Name,
                        DisplayName = !string.IsNullOrEmpty(itemCSV.DisplayName) ? itemCSV.DisplayName : null,
                        Category = category,
                        Description = !string.IsNullOrEmpty(itemCSV.Description) ? itemCSV.Description : null,
                        UOM = this._context
                                    .UOM
                                    .Single(m => m.Symbol == itemCSV.UOMSymbol),
                        SKU = !string.IsNullOrEmpty(itemCSV.SKU) ? itemCSV.SKU : null,
                        IsItemVariant = false,
                        CombinationIndices = null,
                        BaseItem = null,
                        CompositeItemType = CompositeItemType.NonComposite,
                        IsSellable = true,
                        IsTrackedInventoryItem = itemCSV.IsTrackedInventoryItem == "YES",
                        IsPerishable = itemCSV.IsPerishable == "YES",
                        RevenueAccount = string.IsNullOrEmpty(itemCSV.RevenueAccountCode) ?
                            category?.RevenueAccount
                            :
                            this._context
                            .Accounts
                            .SingleOrDefault(a => a.Code == itemCSV.RevenueAccountCode),
                        COGSAccount = string.IsNullOrEmpty(itemCSV.COGSAccountCode) ?
                            category?.COGSAccount
                            :
                            this._context
                            .Accounts
                            .SingleOrDefault(a => a.Code == itemCSV.COGSAccountCode),
                        InventoryAccount = string.IsNullOrEmpty(itemCSV.InventoryAccountCode) ?
                            category?.InventoryAccount
                            :
                            this._context
                            .Accounts
                            .SingleOrDefault(a => a.Code == itemCSV.InventoryAccountCode),
                        Image = !string.IsNullOrEmpty(itemCSV.Image) ? TryReadAllBytes("./Seed_Data/Imports/Images/" + itemCSV.Image) : null,
                        ImageUrl = null,
                        IsActive = itemCSV.IsActive == "YES" || string.IsNullOrEmpty(itemCSV.IsActive),
                        IsUseAsIngredient = false,
                        IsUseAsModifier = false,
                        LocationItems = new List<LocationItem>()
                    {
                        new LocationItem
                        {
                            // Unparseable or empty numbers become zero instead of failing the
                            // import; the file's numbers use a dot as decimal separator.
                            Cost = decimal.TryParse(itemCSV.Cost, CultureInfo.InvariantCulture, out var cost) ? cost : 0,
                            Price = decimal.TryParse(itemCSV.Price, CultureInfo.InvariantCulture, out var price) ? price : 0,
                            Tax = tax ?? category?.LocationItemCategories?.Single().Tax,
                            IsTaxInclusive = string.IsNullOrEmpty(itemCSV.IsTaxInclusive) ?
                                (tax is null && category?.LocationItemCategories?.Single().Tax is null ?
                                    false
                                    :
                                    category?.LocationItemCategories?.Single().IsTaxInclusive)
                                :
                                itemCSV.IsTaxInclusive == "YES",
                            PreferedVendor = string.IsNullOrEmpty(itemCSV.PreferredVendor) ? null : this._context
                            .Vendors
                            .Single(v => v.Name == itemCSV.PreferredVendor),
                            StockUnits = float.TryParse(itemCSV.StockUnits, CultureInfo.InvariantCulture, out var stockUnits) ? stockUnits : 0,
                            SafetyStockLevel = float.TryParse(itemCSV.SafetyStockLevel, CultureInfo.InvariantCulture, out var safetyStockLevel) ? safetyStockLevel : 0,
                            ShelfLifeAlertDays = int.TryParse(itemCSV.ShelfLifeAlertDays, out var shelfLifeAlertDays) ? shelfLifeAlertDays : 0,
                            IsAvailableForSelection = true
                        }
                    },
                        ItemOrderChannels = orderChannels
                    };

                    itemsToSeed.Add(itemToSeed);
                }

                // Base items are committed before any variant work, because variant groups and
                // variant items look up their base item through the database by name.
                this._context.Items.AddRange(itemsToSeed);
                // Any item already in the database with the same name as a base item makes the
                // later Single lookups by name throw, including items left by an earlier run.
                await this._context.SaveChangesAsync();

                // Only rows marked YES are variants. This is a deferred query over csvItems, so it
                // is enumerated again by each stage that uses it.
                var csvVariants = csvItems.Where(p => p.IsItemVariant == "YES");

                // Each distinct pair of base item and group name becomes one ItemVariantGroup; the
                // first group column is required on every variant row, while the second and third
                // are filtered to non-empty values.
                var pvgs = csvVariants.
                    Select(v => new { v.BaseItemName, v.VariantGroupName1 }).
                    Distinct();

                // Distinct works on these pairs because anonymous types compare by their property
                // values, so rows sharing a base item and group name collapse to one pair.
                var pvg2 = csvVariants.
                    Where(v => !string.IsNullOrEmpty(v.VariantGroupName2)).
                    Select(v => new { v.BaseItemName, v.VariantGroupName2 }).
                    Distinct();

                // Rows that leave a group column empty add no group for that column.
                var pvg3 = csvVariants.
                    Where(v => !string.IsNullOrEmpty(v.VariantGroupName3)).
                    Select(v => new { v.BaseItemName, v.VariantGroupName3 }).
                    Distinct();

                var itemVariantGroupsToSeed = new List<ItemVariantGroup>();

                // Example: rows (Shirt, Size, Small), (Shirt, Size, Large) and (Shirt, Size,
                // Small) give one Shirt and Size group with two options, Small and Large.
                foreach (var pvgCSV in pvgs)
                {
                    // Options are collected across all variant rows of this base item and group,
                    // so an option used by several combinations is added to the group only once.
                    var pvgOptions = csvVariants
                        .Where(o => o.BaseItemName == pvgCSV.BaseItemName && o.VariantGroupName1 == pvgCSV.VariantGroupName1)
                        .Select(o => o.VariantOptionName1)
                        .Distinct();

                    var itemVariantGroupOptionsToSeed = new List<ItemVariantGroupOption>();

                    // Single throws unless exactly one option in this group has the name, so one
                    // option spelled differently from the VariantOptions table stops the import at
                    // this stage.
                    foreach (var pvgOptionName in pvgOptions)
                    {
                        // Each option gets one LocationItemVariantGroupOption marked available.
                        var itemVariantGroupOptionToAdd = new ItemVariantGroupOption()
                        {
                            VariantOption = this._context.VariantOptions.Single(i => i.VariantGroup.Name == pvgCSV.VariantGroupName1 && i.Name == pvgOptionName),
                            LocationItemVariantGroupOptions = new List<LocationItemVariantGroupOption>()
                            {
                                new LocationItemVariantGroupOption
                                {
                                    IsAvailableForSelection = true
                                },
                            },
                        };

                        itemVariantGroupOptionsToSeed.Add(itemVariantGroupOptionToAdd);
                    }

                    // The base item is found by name among the items saved in the first stage; the
                    // group is found by name among the existing VariantGroups.
                    var itemVariantGroupToSeed = new ItemVariantGroup
                    {
                        Item = this._context.Items.Single(i => i.Name == pvgCSV.BaseItemName),
                        VariantGroup = this._context.VariantGroups.Single(i => i.Name == pvgCSV.VariantGroupName1),
                        ItemVariantGroupOptions = itemVariantGroupOptionsToSeed
                    };

                    itemVariantGroupsToSeed.Add(itemVariantGroupToSeed);
                }

                // The second and third group columns repeat the first-group logic exactly; any
                // change to one block has to be copied to the other two.
                foreach (var pvgCSV in pvg2)
                {
                    var pvg2Options = csvVariants
                        .Where(o => o.BaseItemName == pvgCSV.BaseItemName && o.VariantGroupName2 == pvgCSV.VariantGroupName2)
                        .Select(o => o.VariantOptionName2)
                        .Distinct();

                    var itemVariantGroupOptionsToSeed = new List<ItemVariantGroupOption>();

                    foreach (var pvgOptionName in pvg2Options)
                    {
                        var itemVariantGroupOptionToAdd = new ItemVariantGroupOption()
                        {
                            VariantOption = this._context.VariantOptions.Single(i => i.VariantGroup.Name == pvgCSV.VariantGroupName2 && i.Name == pvgOptionName),
                            LocationItemVariantGroupOptions = new List<LocationItemVariantGroupOption>()
                            {
                                new LocationItemVariantGroupOption
                                {
                                    IsAvailableForSelection = true
                                },
                            },
                        };

                        itemVariantGroupOptionsToSeed.Add(itemVariantGroupOptionToAdd);
                    }

                    // Second-column group for the same base item, built exactly like the
                    // first-column group.
                    var itemVariantGroupToSeed = new ItemVariantGroup
                    {
                        Item = this._context.Items.Single(i => i.Name == pvgCSV.BaseItemName),
                        VariantGroup = this._context.VariantGroups.Single(i => i.Name == pvgCSV.VariantGroupName2),
                        ItemVariantGroupOptions = itemVariantGroupOptionsToSeed
                    };

                    itemVariantGroupsToSeed.Add(itemVariantGroupToSeed);
                }

                foreach (var pvgCSV in pvg3)
                {
                    var pvg3Options = csvVariants
                        .Where(o => o.BaseItemName == pvgCSV.BaseItemName && o.VariantGroupName3 == pvgCSV.VariantGroupName3)
                        .Select(o => o.VariantOptionName3)
                        .Distinct();

                    var itemVariantGroupOptionsToSeed = new List<ItemVariantGroupOption>();

                    foreach (var pvgOptionName in pvg3Options)
                    {
                        var itemVariantGroupOptionToAdd = new ItemVariantGroupOption()
                        {
                            VariantOption = this._context.VariantOptions.Single(i => i.VariantGroup.Name == pvgCSV.VariantGroupName3 && i.Name == pvgOptionName),
                            LocationItemVariantGroupOptions = new List<LocationItemVariantGroupOption>()
                            {
                                new LocationItemVariantGroupOption
                                {
                                    IsAvailableForSelection = true
                                },
                            },
                        };

                        itemVariantGroupOptionsToSeed.Add(itemVariantGroupOptionToAdd);
                    }

                    // Third-column group, built like the other two.
                    var itemVariantGroupToSeed = new ItemVariantGroup
                    {
                        Item = this._context.Items.Single(i => i.Name == pvgCSV.BaseItemName),
                        VariantGroup = this._context.VariantGroups.Single(i => i.Name == pvgCSV.VariantGroupName3),
                        ItemVariantGroupOptions = itemVariantGroupOptionsToSeed
                    };

                    itemVariantGroupsToSeed.Add(itemVariantGroupToSeed);
                }

                // Groups and options must be saved before the variant items so their base items
                // and options are queryable by name.
                this._context.ItemVariantGroups.AddRange(itemVariantGroupsToSeed);
                // The variant items below link to their base item and hold option ids in
                // CombinationIndices; they do not reference the groups saved here.
                await this._context.SaveChangesAsync();

                // Variant rows only set price, cost, stock, SKU and name; everything else is
                // copied from the base item.
                foreach (var itemCSV in csvVariants)
                {
                    // Base items must already be saved, which is why the earlier stages were
                    // committed first; Single throws if the base name is missing or appears more
                    // than once in Items.
                    var baseItem = _context.Items.
                        Single(i =>
                            i.Name == itemCSV.BaseItemName);

                    // Group one is required: a variant row whose first group and option match no
                    // VariantOption throws here.
                    var variantOption1 = _context.VariantOptions
                        .Single(o =>
                            o.VariantGroup.Name == itemCSV.VariantGroupName1 &&
                            o.Name == itemCSV.VariantOptionName1);

                    // SingleOrDefault yields null when the row has no second group or the pair
                    // matches no option, so a misspelled option is dropped silently instead of
                    // failing like the first option does.
                    var variantOption2 = _context.VariantOptions
                        .SingleOrDefault(o =>
                            o.VariantGroup.Name == itemCSV.VariantGroupName2 &&
                            o.Name == itemCSV.VariantOptionName2);

                    // Same as the second option: null here means the combination key gets only one
                    // or two parts.
                    var variantOption3 = _context.VariantOptions
                        .SingleOrDefault(o =>
                            o.VariantGroup.Name == itemCSV.VariantGroupName3 &&
                            o.Name == itemCSV.VariantOptionName3);

                    // Each present option contributes its VariantOptionID joined by '*', e.g.
                    // options 12 and 7 give "12*7". When group 3 resolved but group 2 did not, the
                    // key holds the first and third options.
                    var combinationIndices = (variantOption3 is null) ?
                        ((variantOption2 is null) ? $"{variantOption1.VariantOptionID}" : $"{variantOption1.VariantOptionID}" + "*" + $"{variantOption2.VariantOptionID}")
                        :
                        $"{variantOption1.VariantOptionID}" + (variantOption2 is null ? "" : "*" + $"{variantOption2.VariantOptionID}") + "*" + $"{variantOption3.VariantOptionID}";

                    // Name, SKU and the location numbers come from the row. Category, unit,
                    // tracking, perishability, accounts and IsActive are taken from the base item.
                    // DisplayName, Description and Image are left unset. The key is re-sorted as
                    // strings so its order does not depend on which column held which option. For
                    // example, "7*12" splits to "7" and "12", which sort to "12*7" because "1"
                    // orders before "7".
                    var itemVariantToSeed = new Item()
                    {
                        Name = itemCSV.Name,
                        DisplayName = null,
                        Category = baseItem.Category,
                        Description = null,
                        UOM = baseItem.UOM,
                        SKU = !string.IsNullOrEmpty(itemCSV.SKU) ? itemCSV.SKU : null,

                        IsItemVariant = true,
                        CombinationIndices = String.Join('*', combinationIndices.Split('*').ToList().OrderBy(a => a)),
                        BaseItem = baseItem,

                        CompositeItemType = CompositeItemType.NonComposite,
                        IsSellable = true,
                        IsTrackedInventoryItem = baseItem.IsTrackedInventoryItem,
                        IsPerishable = baseItem.IsPerishable,
                        RevenueAccount = baseItem.RevenueAccount,
                        COGSAccount = baseItem.COGSAccount,
                        InventoryAccount = baseItem.InventoryAccount,

                        ImageUrl = null,
                        IsActive = baseItem.IsActive,
                        IsUseAsIngredient = false,
                        IsUseAsModifier = false,

                        LocationItems = new List<LocationItem>()
                    {
                        new LocationItem
                        {
                            // Cost, price, stock units and safety stock are parsed from the row as
                            // for base items. Tax, the tax-inclusive flag, preferred vendor and
                            // shelf-life days come from the base item's single LocationItem, and
                            // Single throws if it has none or several.
                            Cost = decimal.TryParse(itemCSV.Cost, CultureInfo.InvariantCulture, out var cost) ? cost : 0,
                            Price = decimal.TryParse(itemCSV.Price, CultureInfo.InvariantCulture, out var price) ? price : 0,
                            Tax = baseItem.LocationItems.Single().Tax,
                            IsTaxInclusive = baseItem.LocationItems.Single().IsTaxInclusive,
                            PreferedVendor = baseItem.LocationItems.Single().PreferedVendor,
                            StockUnits = float.TryParse(itemCSV.StockUnits, CultureInfo.InvariantCulture, out var stockUnits) ? stockUnits : 0,
                            SafetyStockLevel = float.TryParse(itemCSV.SafetyStockLevel, CultureInfo.InvariantCulture, out var safetyStockLevel) ? safetyStockLevel : 0,
                            ShelfLifeAlertDays = baseItem.LocationItems.Single().ShelfLifeAlertDays,
                            IsAvailableForSelection = true
                        }
                    }
                    };

                    itemVariantsToSeed.Add(itemVariantToSeed);
                }

                // All variant items are saved in one batch, so a failure here leaves the base
                // items and groups saved but no variants.
                this._context.Items.AddRange(itemVariantsToSeed);
                await this._context.SaveChangesAsync();

                // This list is never filled, so this save adds no adjustments.
                this._context.InventoryAdjustments.AddRange(inventoryAdjustments);
                await this._context.SaveChangesAsync();

                // Clearing references lets the parsed file and entity lists be collected before
                // the caller continues.
                csvItems = null;
                itemVariantsToSeed = null;
                inventoryAdjustments = null;
                csvVariants = null;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so stages that already saved stay in the
                // database and a rerun may create duplicates.
                Console.Out.WriteLine(ex);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }

            // Printed only when every stage has saved; a failure leaves through the rethrow above
            // instead.
            Console.Out.WriteLine("Seed Products Complete");
        }
    }
}
