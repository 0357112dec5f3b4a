/*
 * Flattens four kinds of modifier link (to an item, a variant option, a modifier option or an item
 * category) into one shape, and converts that shape back to each kind's own contract. Each
 * MapToLinkedContract overload copies the shared flags and limits. It puts the link's own key in
 * ItemModifierID and the target's key in ItemID, sets Type to mark the kind, and builds Name from
 * whatever navigation data is loaded. Each BackTo method reverses the mapping for one kind.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using AutoMapper.QueryableExtensions;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LinkedModifierContract
    {
        /// <summary>
        /// Holds the link row's own key for every kind, despite the name; for example, it holds
        /// VariantOptionModifierID for a variant-option link.
        /// </summary>
        public Guid ItemModifierID { get; set; }
        /// <summary>
        /// Key of the linked target (item, variant option, modifier option or category). It is
        /// nullable here, yet every BackTo method reads .Value, so a null throws
        /// InvalidOperationException there.
        /// </summary>
        public Guid? ItemID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Not taken from the model; each mapper stores its groupName argument here as given, even
        /// when it is null.
        /// </summary>
        public string ModifierGroupName { get; set; }
        public Guid ModifierGroupID { get; set; }
        /// <summary>
        /// Set by the overload that built the contract. The BackTo methods never read it, so
        /// callers use it to choose which one to call.
        /// </summary>
        public LinkedModifierType Type { get; set; }
        public string DisplayName { get; set; }
        public bool IsRequired { get; set; }
        public bool HasAssociatedCost { get; set; }
        public int? MaxSelectedOptions { get; set; }
        public int? MinSelectedOptions { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Maps an item link; Name is the item's name, or empty when the Item navigation is not
        /// loaded.
        /// </summary>
        public static LinkedModifierContract MapToLinkedContract(ItemModifier model, string groupName)
        {
            // A null model is rejected here with ArgumentNullException rather than failing on a
            // property read; the same check opens every method of the class.
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            return new LinkedModifierContract
            {
                ItemModifierID = model.ItemModifierID,
                ItemID = model.ItemID,
                ModifierGroupID = model.ModifierGroupID,
                Type = LinkedModifierType.Item,
                IsActive = model.IsActive,
                IsRequired = model.IsRequired,
                DisplayName = model.DisplayName,
                HasAssociatedCost = model.HasAssociatedCost,
                MaxSelectedOptions = model.MaxSelectedOptions,
                MinSelectedOptions = model.MinSelectedOptions,
                ModifierGroupName = groupName,
                Name = model.Item?.Name ?? ""
            };
        }

        /// <summary>
        /// Maps a variant-option link. Name joins the group and option names with ': ', so group
        /// Size and option Large give 'Size: Large'. String concatenation treats null as empty, so
        /// when VariantOption is not loaded Name is just ': '.
        /// </summary>
        public static LinkedModifierContract MapToLinkedContract(VariantOptionModifier model, string groupName)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            return new LinkedModifierContract
            {
                ItemModifierID = model.VariantOptionModifierID,
                ItemID = model.VariantOptionID,
                ModifierGroupID = model.ModifierGroupID,
                Type = LinkedModifierType.VariantOption,
                IsActive = model.IsActive,
                IsRequired = model.IsRequired,
                DisplayName = model.DisplayName,
                HasAssociatedCost = model.HasAssociatedCost,
                MaxSelectedOptions = model.MaxSelectedOptions,
                MinSelectedOptions = model.MinSelectedOptions,
                ModifierGroupName = groupName,
                Name = model.VariantOption?.VariantGroup?.Name + ": " + model.VariantOption?.Name
            };
        }

        /// <summary>
        /// Maps a modifier-option link. Name is the option's group name, then ': ', then the first
        /// non-null of the option's DisplayName, its item's DisplayName, its item's Name, or else
        /// empty. For example, group Sauces, no option DisplayName and an item named Mayo give
        /// 'Sauces: Mayo'.
        /// </summary>
        public static LinkedModifierContract MapToLinkedContract(ModifierOptionModifier model, string groupName)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // The fallback chain sits in parentheses because + binds tighter than ??. Without
            // them, the concatenated string, which is never null, would be taken, and the later
            // fallbacks would never be reached.
            return new LinkedModifierContract
            {
                ItemModifierID = model.ModifierOptionModifierID,
                ItemID = model.ModifierOptionID,
                ModifierGroupID = model.ModifierGroupID,
                Type = LinkedModifierType.ModifierOption,
                IsActive = model.IsActive,
                IsRequired = model.IsRequired,
                DisplayName = model.DisplayName,
                HasAssociatedCost = model.HasAssociatedCost,
                MaxSelectedOptions = model.MaxSelectedOptions,
                MinSelectedOptions = model.MinSelectedOptions,
                ModifierGroupName = groupName,
                Name = model.ModifierOption?.ModifierGroup?.Name + ": " + (model.ModifierOption?.DisplayName ??
                                                                           model.ModifierOption?.Item?.DisplayName ??
                                                                           model.ModifierOption?.Item?.Name ?? "")
            };
        }

        /// <summary>
        /// Maps an item-category link; Name is the category name, or empty when ItemCategory is not
        /// loaded.
        /// </summary>
        public static LinkedModifierContract MapToLinkedContract(ItemCategoryModifier model, string groupName)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            return new LinkedModifierContract
            {
                ItemModifierID = model.ItemCategoryModifierID,
                ItemID = model.ItemCategoryID,
                ModifierGroupID = model.ModifierGroupID,
                Type = LinkedModifierType.ItemCategory,
                IsActive = model.IsActive,
                IsRequired = model.IsRequired,
                DisplayName = model.DisplayName,
                HasAssociatedCost = model.HasAssociatedCost,
                MaxSelectedOptions = model.MaxSelectedOptions,
                MinSelectedOptions = model.MinSelectedOptions,
                ModifierGroupName = groupName,
                Name = model.ItemCategory?.Name ?? ""
            };
        }

        /// <summary>
        /// Rebuilds a variant-option link: ItemModifierID goes back to VariantOptionModifierID and
        /// ItemID to VariantOptionID. Name, ModifierGroupName and Type are dropped. Type is not
        /// checked, so the caller must pass a contract of the matching kind.
        /// </summary>
        public static VariantOptionModifierContract BackToVariant(LinkedModifierContract contract)
        {
            if (contract == null)
                throw new ArgumentNullException(nameof(contract));

            return new VariantOptionModifierContract
            {
                VariantOptionModifierID = contract.ItemModifierID,
                VariantOptionID = contract.ItemID.Value,
                ModifierGroupID = contract.ModifierGroupID,
                IsActive = contract.IsActive,
                IsRequired = contract.IsRequired,
                DisplayName = contract.DisplayName,
                HasAssociatedCost = contract.HasAssociatedCost,
                MaxSelectedOptions = contract.MaxSelectedOptions,
                MinSelectedOptions = contract.MinSelectedOptions
            };
        }

        /// <summary>
        /// Rebuilds a modifier-option link, putting ItemID back as ModifierOptionID; the same rules
        /// as BackToVariant apply.
        /// </summary>
        public static ModifierOptionModifierContract BackToModifier(LinkedModifierContract contract)
        {
            if (contract == null)
                throw new ArgumentNullException(nameof(contract));

            return new ModifierOptionModifierContract
            {
                ModifierOptionModifierID = contract.ItemModifierID,
                ModifierOptionID = contract.ItemID.Value,
                ModifierGroupID = contract.ModifierGroupID,
                IsActive = contract.IsActive,
                IsRequired = contract.IsRequired,
                DisplayName = contract.DisplayName,
                HasAssociatedCost = contract.HasAssociatedCost,
                MaxSelectedOptions = contract.MaxSelectedOptions,
                MinSelectedOptions = contract.MinSelectedOptions
            };
        }

        /// <summary>
        /// Rebuilds a category link, putting ItemID back as ItemCategoryID; the same rules as
        /// BackToVariant apply.
        /// </summary>
        public static ItemCategoryModifierContract BackToCategory(LinkedModifierContract contract)
        {
            if (contract == null)
                throw new ArgumentNullException(nameof(contract));

            return new ItemCategoryModifierContract
            {
                ItemCategoryModifierID = contract.ItemModifierID,
                ItemCategoryID = contract.ItemID.Value,
                ModifierGroupID = contract.ModifierGroupID,
                IsActive = contract.IsActive,
                IsRequired = contract.IsRequired,
                DisplayName = contract.DisplayName,
                HasAssociatedCost = contract.HasAssociatedCost,
                MaxSelectedOptions = contract.MaxSelectedOptions,
                MinSelectedOptions = contract.MinSelectedOptions
            };
        }

        /// <summary>
        /// Rebuilds an item link, carrying ItemModifierID and ItemID over under the same names; the
        /// same rules as BackToVariant apply.
        /// </summary>
        public static ItemModifierContract BackToItem(LinkedModifierContract contract)
        {
            if (contract == null)
                throw new ArgumentNullException(nameof(contract));

            return new ItemModifierContract
            {
                ItemModifierID = contract.ItemModifierID,
                ItemID = contract.ItemID.Value,
                ModifierGroupID = contract.ModifierGroupID,
                IsActive = contract.IsActive,
                IsRequired = contract.IsRequired,
                DisplayName = contract.DisplayName,
                HasAssociatedCost = contract.HasAssociatedCost,
                MaxSelectedOptions = contract.MaxSelectedOptions,
                MinSelectedOptions = contract.MinSelectedOptions
            };
        }
    }
}
