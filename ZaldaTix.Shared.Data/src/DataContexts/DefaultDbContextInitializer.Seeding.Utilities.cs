/*
 * Plain row shapes for the seed import files, one class per kind of row: items, categories,
 * variant groups, combo choices, modifier groups and modifier attachments. Every column is text
 * except CashierPermissionTesting.Allow, so flags, numbers and name lookups are interpreted by the
 * seeding code that reads them; SeedCombosAsync in the seeding part of DefaultDbContextInitializer
 * reads ItemCSV this way.
 */
using System;
using System.Text.Json;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using Npgsql;
using ZaldaTix.Shared.Logging;
using Microsoft.Extensions.Logging;

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// Category row; the parent, the sales tax and the three accounts are given by name or code as
    /// text, and IsTaxInclusive is a text flag rather than a bool.
    /// </summary>
    internal class ItemCategoryCSV
    {
        public string Name { get; set; }
        public string ParentCategoryName { get; set; }
        public string Description { get; set; }
        public string SalesTaxName { get; set; }
        public string IsTaxInclusive { get; set; }
        public string RevenueAccountCode { get; set; }
        public string COGSAccountCode { get; set; }
        public string InventoryAccountCode { get; set; }
    }

    /// <summary>
    /// Code plus a typed bool Allow; the only class here whose flag is not stored as text.
    /// </summary>
    internal class CashierPermissionTesting
    {
        public string Code { get; set; }
        public bool Allow { get; set; }
    }

    /// <summary>
    /// Each row pairs one group with one option, so a group with several options appears once per
    /// option, with its name and display name repeated.
    /// </summary>
    internal class VariantGroupCSV
    {
        public string GroupName { get; set; }
        public string GroupDisplayName { get; set; }
        public string OptionName { get; set; }
        public string OptionDescription { get; set; }
    }

    /// <summary>
    /// Item row. Combo seeding reads only Name, CategoryName, UOMSymbol, SalesTaxName,
    /// IsTaxInclusive, the revenue and COGS account codes, SKU, Description, Price, IsActive and
    /// the two availability flags; the variant, inventory, cost, vendor and image columns are not
    /// used there.
    /// </summary>
    internal class ItemCSV
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string CategoryName { get; set; }
        public string UOMSymbol { get; set; }
        public string IsItemVariant { get; set; }
        public string BaseItemName { get; set; }
        public string VariantGroupName1 { get; set; }
        public string VariantOptionName1 { get; set; }
        public string VariantGroupName2 { get; set; }
        public string VariantOptionName2 { get; set; }
        public string VariantGroupName3 { get; set; }
        public string VariantOptionName3 { get; set; }
        public string IsSellableItem { get; set; }
        public string SalesTaxName { get; set; }
        public string IsTaxInclusive { get; set; }
        public string RevenueAccountCode { get; set; }
        public string COGSAccountCode { get; set; }
        public string InventoryAccountCode { get; set; }
        public string SKU { get; set; }
        public string Description { get; set; }
        public string PreferredVendor { get; set; }
        public string Cost { get; set; }
        /// <summary>
        /// Kept as text; combo seeding parses it with the invariant culture, so "4.50" becomes
        /// 4.50, while an empty or non-numeric cell such as "n/a" becomes zero.
        /// </summary>
        public string Price { get; set; }
        public string IsTrackedInventoryItem { get; set; }
        public string IsPerishable { get; set; }
        public string ShelfLifeAlertDays { get; set; }
        public string SafetyStockLevel { get; set; }
        public string StockUnits { get; set; }
        /// <summary>
        /// Combo seeding treats exactly "YES" or an empty cell as true; the match is
        /// case-sensitive, so "yes" and "NO" both give false. IsAvailableInPOS and
        /// IsAvailableInMenuLive below follow the same rule.
        /// </summary>
        public string IsActive { get; set; }
        public string IsAvailableInPOS { get; set; }
        public string IsAvailableInMenuLive { get; set; }
        public string Image { get; set; }
    }

    internal class ItemUnitCSV
    {
        public string ItemName { get; set; }
        public string ElementItemName { get; set; }
        public string Quantity { get; set; }
        public string Note { get; set; }
    }

    /// <summary>
    /// Names the combo item and the choice's display name; Type and Quantity are text.
    /// </summary>
    internal class ComboChoiceCSV
    {
        public string ItemName { get; set; }
        public string DisplayName { get; set; }
        public string Type { get; set; }
        public string Quantity { get; set; }
    }

    /// <summary>
    /// Identifies its choice only through ComboProductName and ComboChoiceDisplayName, both text,
    /// with PriceAdd as text too.
    /// </summary>
    internal class ComboChoiceItemCSV
    {
        public string ComboProductName { get; set; }
        public string ComboChoiceDisplayName { get; set; }
        public string ItemName { get; set; }
        public string PriceAdd { get; set; }
    }

    internal class ComboChoiceVariantOptionCSV
    {
        public string ComboProductName { get; set; }
        public string ComboChoiceDisplayName { get; set; }
        public string ItemName { get; set; }
        public string VariantGroup { get; set; }
        public string VariantOption { get; set; }
        public string IsDefaultOption { get; set; }
        public string PriceAdd { get; set; }
    }

    /// <summary>
    /// One row per modifier option, carrying its group's name and option type alongside it, so a
    /// group with several options spans several rows.
    /// </summary>
    internal class ModifierGroupCSV
    {
        public string ModifierGroupName { get; set; }
        public string ModifierGroupOptionType { get; set; }
        public string SubGroupName { get; set; }
        public string ModifierOptionType { get; set; }
        public string ModifierOptionName { get; set; }
        public string ModifierOptionDisplayName { get; set; }
        public string Quantity { get; set; }
        public string PriceAdd { get; set; }
        public string IsDefaultOption { get; set; }
    }

    /// <summary>
    /// Attaches a modifier group to an item by name. CategoryModifierCSV, VariantOptionModifierCSV
    /// and ModifierOptionModifierCSV carry the same settings columns and differ only in what the
    /// group is attached to.
    /// </summary>
    internal class ItemModifierCSV
    {
        public string ItemName { get; set; }
        public string ModifierGroupName { get; set; }
        public string ModifierGroupDisplayName { get; set; }
        public string IsRequired { get; set; }
        public string MinSelectedOptions { get; set; }
        public string MaxSelectedOptions { get; set; }
        public string HasAssociatedCost { get; set; }
        public string IsActive { get; set; }
    }

    internal class CategoryModifierCSV
    {
        public string CategoryName { get; set; }
        public string ModifierGroupName { get; set; }
        public string ModifierGroupDisplayName { get; set; }
        public string IsRequired { get; set; }
        public string MinSelectedOptions { get; set; }
        public string MaxSelectedOptions { get; set; }
        public string HasAssociatedCost { get; set; }
        public string IsActive { get; set; }
    }

    internal class VariantOptionModifierCSV
    {
        public string VariantGroupName { get; set; }
        public string VariantOptionName { get; set; }
        public string ModifierGroupName { get; set; }
        public string ModifierGroupDisplayName { get; set; }
        public string IsRequired { get; set; }
        public string MinSelectedOptions { get; set; }
        public string MaxSelectedOptions { get; set; }
        public string HasAssociatedCost { get; set; }
        public string IsActive { get; set; }
    }

    internal class ModifierOptionModifierCSV
    {
        public string ModifierGroupName { get; set; }
        public string ModifierOption { get; set; }
        public string OptionModifierGroupName { get; set; }
        public string OptionModifierGroupDisplayName { get; set; }
        public string IsRequired { get; set; }
        public string MinSelectedOptions { get; set; }
        public string MaxSelectedOptions { get; set; }
        public string HasAssociatedCost { get; set; }
        public string IsActive { get; set; }
    }
}
