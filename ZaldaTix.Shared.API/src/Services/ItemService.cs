/*
 * Loads items through Entity Framework Core and merges the rules each item inherits: unsellable
 * durations and modifier groups from its own row, from its base item when it is a variant, and
 * from its category and every ancestor category. The ancestor categories are read with one query
 * per level by following ParentCategoryID upward. IsInUnsellablePeriod checks an order time
 * against the merged unsellable durations. The two search methods turn items into contracts and
 * add each one's parent category ids through the item category service.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class ItemService : DataRepositoryBase<Item>, IItemService
    {
        #region Constructors

        /// <summary>
        /// The base repository gets the Items set, the key getter and the key setter. The same
        /// context is kept here for the hand-written queries below.
        /// </summary>
        public ItemService(DefaultDbContext dbContext, IItemCategoryService itemCategoryService, ILogService logService) :
            base(dbContext, e => e.Items, e => e.ItemID, (e, id) => e.ItemID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
            _itemCategoryService = itemCategoryService;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the item with Unsellables replaced by the merged list, or null when no item has
        /// the id. SingleOrDefaultAsync throws if more than one row matches.
        /// </summary>
        private async Task<Item> LoadProductAndUnsellableDurations(Guid id)
        {
            var product = await _dbContext.Items
                .Include(r => r.Unsellables)
                .Include(r => r.BaseItem)
                .ThenInclude(a => a.Unsellables)
                .Include(a => a.Category)
                .ThenInclude(a => a.Unsellables)
                .SingleOrDefaultAsync(c => c.ItemID == id);
            if (product == null)
            {
                return null;
            }
            // A null collection counts as empty, so the Union chain always has a starting list.
            var productUnsellableDuration = product.Unsellables ?? new List<UnsellableDuration>();
            // To be able to search unsellables withe variant also base product(if item is variant) and category unsellables must be appended.
            if (product.IsItemVariant)
            {
                // Union keeps each duration once, going by the equality of UnsellableDuration. The
                // base item's durations are added only for variants.
                productUnsellableDuration = productUnsellableDuration
                    .Union(product.BaseItem.Unsellables ?? Enumerable.Empty<UnsellableDuration>())
                    .ToList();
            }
            productUnsellableDuration = productUnsellableDuration
                .Union(product.Category.Unsellables ?? Enumerable.Empty<UnsellableDuration>())
                .ToList();

            // Load all parent categories
            var currentCategory = product.Category;
            // Climbs one level per query until it reaches a category with no parent. For an item
            // in category C under B under A, this runs two extra queries. FirstAsync throws if a
            // parent id points to no category.
            while (currentCategory.ParentCategoryID != null)
            {
                // Load parent category
                currentCategory = await _dbContext.ItemCategories
                    .Include(a => a.Unsellables)
                    .FirstAsync(c => c.ItemCategoryID == currentCategory.ParentCategoryID);

                productUnsellableDuration = productUnsellableDuration
                    .Union(currentCategory.Unsellables ?? Enumerable.Empty<UnsellableDuration>())
                    .ToList();
            }

            // Push all unsellables to single array
            product.Unsellables = productUnsellableDuration.ToList();
            return product;
        }

        /// <summary>
        /// Builds the full modifier group list: the item's own, its base item's and its variant
        /// options' groups, then its category's and each ancestor's. Returns null when no item has
        /// the id.
        /// </summary>
        public async Task<ItemContract> GetProductAndItemModifiers(Guid id)
        {
            var product = await _dbContext.Items
                .Include(r => r.ItemModifiers)
                .ThenInclude(a => a.ModifierGroup)
                .Include(r => r.BaseItem)
                .ThenInclude(a => a.ItemModifiers)
                .ThenInclude(a => a.ModifierGroup)
                .SingleOrDefaultAsync(c => c.ItemID == id);
            if (product == null)
            {
                return null;
            }
            // Load all modifier groups
            var productModifierGroups = product.ItemModifiers ?? new List<ItemModifier>();
            if (product.IsItemVariant)
            {
                productModifierGroups = productModifierGroups
                    .Union(product.BaseItem.ItemModifiers ?? new List<ItemModifier>())
                    .ToList();

                // CombinationIndices is split on '*', and each piece is matched against the text
                // form of VariantOptionID. For example, "x*y" causes two lookups. Each lookup is a
                // synchronous query run inside Select, and pieces with no match give null, which
                // OfType drops.
                productModifierGroups = productModifierGroups.Union(product.CombinationIndices
                    .Split('*')
                    .Select(variantOptionID =>
                    {
                        var variantOption = _dbContext.VariantOptionModifiers
                            .Include(a => a.ModifierGroup)
                            .FirstOrDefault(a => a.VariantOptionID.ToString() == variantOptionID);
                        if (variantOption != null)
                        {
                            return new ItemModifier
                            {
                                ModifierGroup = variantOption.ModifierGroup,
                                MaxSelectedOptions = variantOption.MaxSelectedOptions,
                                MinSelectedOptions = variantOption.MinSelectedOptions,
                                IsActive = variantOption.IsActive
                            };
                        }
                        return null;
                    })
                    .OfType<ItemModifier>()).ToList();
            }
            // The first query did not include Category, so the item is read again with its
            // category modifiers. The groups gathered so far sit in productModifierGroups and do
            // not depend on this new instance.
            product = await _dbContext.Items
                .Include(a => a.Category)
                .ThenInclude(a => a.ItemCategoryModifiers)
                .ThenInclude(a => a.ModifierGroup)
                .FirstAsync(c => c.ItemID == product.ItemID);
            // Category modifiers are copied into new ItemModifier objects with the same group,
            // limits and active flag, so they share one list type with the item's own modifiers.
            productModifierGroups = productModifierGroups
                .Union(product.Category.ItemCategoryModifiers?.Select(a => new ItemModifier
                {
                    ModifierGroup = a.ModifierGroup,
                    MaxSelectedOptions = a.MaxSelectedOptions,
                    MinSelectedOptions = a.MinSelectedOptions,
                    IsActive = a.IsActive
                }) ?? Enumerable.Empty<ItemModifier>())
                .ToList();
            var currentCategory = product.Category;
            // This is the same upward walk as in LoadProductAndUnsellableDurations, one query per
            // ancestor, with that ancestor's modifiers added at each step.
            while (currentCategory.ParentCategoryID != null)
            {
                // Load category and modifiers
                currentCategory = await _dbContext.ItemCategories
                        .Include(a => a.ItemCategoryModifiers)
                        .ThenInclude(a => a.ModifierGroup)
                        .FirstAsync(c => c.ItemCategoryID == currentCategory.ParentCategoryID);
                productModifierGroups = productModifierGroups
                    .Union(currentCategory.ItemCategoryModifiers?.Select(a => new ItemModifier
                    {
                        ModifierGroup = a.ModifierGroup,
                        MaxSelectedOptions = a.MaxSelectedOptions,
                        MinSelectedOptions = a.MinSelectedOptions,
                        IsActive = a.IsActive
                    }) ?? Enumerable.Empty<ItemModifier>())
                    .ToList();
            }

            // Push all attached modifiers into singe list
            product.ItemModifiers = productModifierGroups;
            return product.MapToContract<ItemContract>();
        }

        /// <summary>
        /// Keeps the merged durations aside, maps the item, then sets UnsellableDurations on the
        /// contract from that list. Returns null when the item is not found.
        /// </summary>
        public async Task<ItemContract> GetProductAndSellableDurations(Guid id)
        {
            var product = await LoadProductAndUnsellableDurations(id);
            if (product != null)
            {
                var productUnsellables = product.Unsellables;
                var productContract = product.MapToContract<ItemContract>();
                productContract.UnsellableDurations = productUnsellables.MapToContracts<UnsellableDurationContract>().ToList();
                return productContract;
            }
            return null;
        }

        /// <summary>
        /// True when any merged duration is enabled and not deleted, its effective range covers the
        /// order time, its day matches, and the time of day falls in its minute window, with both
        /// ends inclusive. A null From or Until leaves that side open. For example, 14:30 is 870
        /// minutes, which lies in a window from 840 to 900.
        /// </summary>
        public async Task<bool> IsInUnsellablePeriod(Guid productId, DateTimeOffset orderDateTime)
        {
            var product = await LoadProductAndUnsellableDurations(productId);
            var unsellableDurations = product.Unsellables.ToList();

            return unsellableDurations.Any(c => c.Enabled &&
                                               ((c.EffectiveFrom <= orderDateTime || c.EffectiveFrom == null) &&
                                               (c.EffectiveUntil >= orderDateTime || c.EffectiveUntil == null) &&
                                               (c.DeletedAt == null)) &&
                                               MatchUnsellableDayOfWeek(c.Day, orderDateTime.DayOfWeek) &&
                                               orderDateTime.TimeOfDay.TotalMinutes >= c.FromTimeOfDayInMinutes &&
                                               orderDateTime.TimeOfDay.TotalMinutes <= c.ToTimeOfDayInMinutes
                                       );
        }

        /// <summary>
        /// Matches when the rule is EveryDays, or when the rule's enum name equals the DayOfWeek
        /// name. Weekday matches Monday to Friday, and Weekend matches Saturday and Sunday.
        /// </summary>
        private static bool MatchUnsellableDayOfWeek(UnsellableDayOfWeek unsellableDayOfWeek, DayOfWeek dayOfWeek)
        {
            // For Saturday, Weekend matches through the third clause, and a rule named Saturday
            // matches through the string comparison.
            if (unsellableDayOfWeek == UnsellableDayOfWeek.EveryDays ||
                unsellableDayOfWeek.ToString() == dayOfWeek.ToString() ||
                (unsellableDayOfWeek == UnsellableDayOfWeek.Weekday && dayOfWeek != DayOfWeek.Saturday && dayOfWeek != DayOfWeek.Sunday) ||
                (unsellableDayOfWeek == UnsellableDayOfWeek.Weekend && (dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)))
            {
                return true;
            }
            return false;
        }

        #endregion Methods

        #region Fields

        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;
        private readonly IItemCategoryService _itemCategoryService;

        #endregion Fields

        /// <summary>
        /// Load all of child item assign to sub category
        /// </summary>
        /// <param name="parentCategoryID"></param>
        /// <returns></returns>
        private List<Item> LoadItemInSubCategory(Guid parentCategoryID)
        {
            // Items are fetched with one query per category returned by the category service.
            // Union merges them, so an item seen twice under its equality is kept once.
            var categoryGroup = _itemCategoryService.LoadSubItemCategoryGroup(parentCategoryID);
            var itemGroup = new List<Item>();
            foreach (var category in categoryGroup)
            {
                var items = _dbContext.Items.Where(a => a.CategoryID == category.ItemCategoryID);
                itemGroup = itemGroup.Union(items).ToList();
            }
            return itemGroup;
        }

        /// <summary>
        /// Sets ParentCategoryIds from the category service's parent group for the item's category,
        /// or sets it to null when the item has no category. The same contract instance is
        /// returned.
        /// </summary>
        private async Task<ItemContract> FillContractDetailAsync(ItemContract item)
        {
            if (item.CategoryID != null)
            {
                var itemCategoryGroup = await _itemCategoryService.LoadParentItemCategoryGroup((Guid)item.CategoryID);
                item.ParentCategoryIds = itemCategoryGroup.Select(a => a.ItemCategoryID).ToList();
            }
            else
            {
                item.ParentCategoryIds = null;
            }
            var itemFamily = _dbContext.LocationItems.FirstOrDefault(d => d.ItemID == item.ItemID);

            return item;
        }

        public async Task<IList<ItemContract>> SearchItemWithParentCategoryAsync(DataRequest<Item> request, Guid parentCategoryID)
        {
            // All items in the subtree are loaded first, and then request.Where runs in memory on
            // that list through AsQueryable.
            var itemGroup = LoadItemInSubCategory(parentCategoryID);
            if (request.Where != null)
            {
                itemGroup = itemGroup.AsQueryable().Where(request.Where).ToList();
            }
            var resultList = new List<ItemContract>();
            // Contracts are filled one at a time, each await finishing before the next item
            // starts, so the result keeps the order of the filtered list.
            foreach (var itemModel in itemGroup.ToList())
            {
                var item = await FillContractDetailAsync(itemModel.MapToContract<ItemContract>());
                resultList.Add(item);
            }
            return resultList;
        }

        public async Task<IList<ItemContract>> SearchItems(DataRequest<Item> request)
        {
            // Entities come back from the base repository already mapped to ItemContract, and each
            // one is then filled with its parent category ids in turn.
            var entities = await GetEntitiesAsync<ItemContract>(request);
            var resultList = new List<ItemContract>();
            foreach (var itemContract in entities)
            {
                var item = await FillContractDetailAsync(itemContract);
                resultList.Add(item);
            }
            return resultList;
        }
    }
}
