/*
 * Reads and writes modifier groups along with their options, sub-groups, per-location option
 * settings, and the link rows that attach a group to items, categories, variant options or other
 * modifier options. Reads map entities to contracts and fill in item names and units; GetById also
 * nests options under their sub-groups and gathers every link for the group. CreateOrUpdate runs a
 * fixed sequence: default and validate the contract, flatten sub-group options into one list with
 * ids assigned, then, inside one transaction, save the group and reconcile each child set by id.
 * For each child set it updates matching rows, adds the rest and soft-deletes stored rows that
 * were not sent. Deletes are soft and go through ISoftDeleteEntity. ListNonChildModifierGroupIds
 * builds an in-memory graph of groups and options and walks it breadth-first.
 */
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// The base repository is given the ModifierGroups set, a key reader and a key writer, so its
    /// generic helpers such as UpdateEntityAsync work on modifier groups.
    /// </summary>
    public class ModifierService : DataRepositoryBase<ModifierGroup>, IModifierService
    {

        /// <summary>
        /// This is the same context handed to the base, so the base helpers and the queries here
        /// share one change tracker and one transaction.
        /// </summary>
        private DefaultDbContext _dbContext;


        /// <summary>
        /// The three lambdas tell the base which DbSet to use, how to read a group's key and how to
        /// assign it.
        /// </summary>
        public ModifierService(DefaultDbContext dbContext) : base(dbContext, (e) => e.ModifierGroups, (e) => e.ModifierGroupID, (e, id) => e.ModifierGroupID = id)
        {
            _dbContext = dbContext;
        }
        /// <summary>
        /// Takes only active items flagged for modifier use that have no BaseItemID. An item
        /// without variations is listed itself. An item with variations is replaced by its
        /// variations. For example, item A with no variations and item B with three give four
        /// entries, and B itself is not among them.
        /// </summary>
        public async Task<List<IngredientContract>> GetModifierItem()
        {
            var items = await _dbContext.Items.Include(a => a.ItemVariations).Where(a => a.IsUseAsModifier && a.IsActive && a.BaseItemID == null).ToListAsync();
            var result = new List<IngredientContract>();
            foreach (Item item in items)
            {
                if (item.ItemVariations.Count == 0)
                {
                    result.Add(item.MapToContract<IngredientContract>());
                }
                else
                {
                    result.AddRange(item.ItemVariations.MapToContracts<IngredientContract>());
                }
            }
            // Sorts by DisplayName, and by Name when DisplayName is null.
            return result.OrderBy((a) => a.DisplayName ?? a.Name).ToList();
        }
        /// <summary>
        /// With no filter or no id, every group is returned. Otherwise only the groups reached
        /// through the matching link table for that one id are returned. A FilterBy value that no
        /// case handles leaves the list empty.
        /// </summary>
        public async Task<List<ModifierGroupContract>> GetMany(SearchModifierRequest request)
        {
            var modifiers = new List<ModifierGroup>();
            if (request.FilterBy == null || request.Id == null)
            {
                // AsNoTracking is used throughout this method because the loaded entities are only
                // mapped to contracts and never saved.
                modifiers = await _dbContext.ModifierGroups
                .Include(a => a.ModifierOptions)
                .AsNoTracking().ToListAsync();
            }
            else
            {
                switch (request.FilterBy)
                {
                    case LinkedModifierType.Item:
                        modifiers = await _dbContext.ItemModifiers
                       .Include(a => a.ModifierGroup)
                       .ThenInclude(a => a.ModifierOptions)
                       .Where(a => a.ItemID == request.Id)
                       .Select(a => a.ModifierGroup).AsNoTracking().ToListAsync();

                        break;
                    case LinkedModifierType.Category:
                        modifiers = await _dbContext.ItemCategoryModifiers
                      .Include(a => a.ModifierGroup)
                      .ThenInclude(a => a.ModifierOptions)
                      .Where(a => a.ItemCategoryID == request.Id)
                      .Select(a => a.ModifierGroup).AsNoTracking().ToListAsync();

                        break;
                    case LinkedModifierType.Variant:
                        modifiers = await _dbContext.VariantOptionModifiers
                     .Include(a => a.ModifierGroup)
                     .ThenInclude(a => a.ModifierOptions)
                     .Where(a => a.VariantOptionID == request.Id)
                     .Select(a => a.ModifierGroup).AsNoTracking().ToListAsync();

                        break;
                    // For a modifier-option filter, the group returned is the link's
                    // OptionModifierGroup, not the group that owns the option.
                    case LinkedModifierType.Modifier:
                        modifiers = await _dbContext.ModifierOptionModifiers
                    .Include(a => a.OptionModifierGroup)
                    .ThenInclude(a => a.ModifierOptions)
                    .Where(a => a.ModifierOptionID == request.Id)
                    .Select(a => a.OptionModifierGroup).AsNoTracking().ToListAsync();

                        break;
                }


            }

            // A group linked more than once to the same target comes back once per link row.
            // Grouping by id and keeping the first row removes those repeats.
            return modifiers.GroupBy(p => p.ModifierGroupID).
             Select(g => g.First()).
             Select(modifierGroup =>
             {
                 var result = fillModifierGroupContract(modifierGroup);

                 // Options of item-backed groups take their display name from the item when they
                 // have none, plus the item name and unit; this runs one item query per option.
                 if (modifierGroup.OptionType == ModifierGroupOptionType.UseItemAsOption)
                 {
                     result.ModifierOptions = result.ModifierOptions.Select((option) =>
                     {
                         fillModifierOptionItem(option, true);
                         return option;
                     }).ToList();
                 }
                 return result;
             }).ToList();
        }
        /// <summary>
        /// Returns a group with its options sorted, options that belong to a sub-group moved into
        /// that sub-group, the modifier links of each option, and every link row that applies the
        /// group elsewhere. A missing id raises a 404.
        /// </summary>
        public async Task<ModifierGroupContract> GetById(Guid id)
        {
            var modifierGroup = await _dbContext.ModifierGroups
                .Include(a => a.ModifierOptions)
                .ThenInclude(a => a.LocationModifierOptions)
                .Include(a => a.ModifierOptions)
                .Include(a => a.SubGroups)
                .AsNoTracking()
                .FirstOrDefaultAsync(a => a.ModifierGroupID == id);

            if (modifierGroup is null)
                throw new HttpResponseException(ErrorType.Validation, "Modifier not found.", null, StatusCodes.Status404NotFound);

            var result = fillModifierGroupContract(modifierGroup);

            result.ModifierOptions = result.ModifierOptions.OrderBy((a) => a.SortNumber).ToList();

            result.OptionModifiers = new();
            // Iterates over a copy because the loop removes options from result.ModifierOptions,
            // and removing from the list being enumerated would throw.
            foreach (var option in result.ModifierOptions.ToList())
            {
                fillModifierOptionItem(option);
                // Only options with no SubModifierGroupID stay at the top level of the returned
                // contract.
                if (option.SubModifierGroupID != null)
                {
                    var targetSubModifierGroup = result.SubGroups.FirstOrDefault(a => a.SubModifierGroupID == option.SubModifierGroupID);

                    // The stored sub-group has no option list, so the contract's list starts empty.
                    (targetSubModifierGroup.ModifierOptions ??= new List<ModifierOptionContract>()).Add(option);

                    result.ModifierOptions.Remove(option);
                }
                // This runs one query per option. ToList loads the rows first, so the contract
                // mapping runs in memory on entities whose navigations were included.
                var optionModifier = _dbContext.ModifierOptionModifiers
                    .Include(a => a.OptionModifierGroup)
                    .Include(a => a.ModifierOption)
                    .ThenInclude(a => a.Item)
                    .Include(a => a.ModifierOption)
                    .ThenInclude(a => a.ModifierGroup)
                    .Where(a => a.ModifierOptionID == option.ModifierOptionID)
                    .ToList()
                    .Select(optionModifier => LinkedModifierContract.MapToLinkedContract(optionModifier, optionModifier.OptionModifierGroup.Name))
                    .ToList();

                result.OptionModifiers.AddRange(optionModifier);
            }


            // Only ModifierGroupID is set, so each link query below ignores the linked-item filter
            // and returns all links of this group.
            var searchRequest = new SearchLinkedItemRequest { ModifierGroupID = id };

            var itemApplyItems = GetLinkedProducts(searchRequest);
            var cateogoryApplyItems = GetLinkedCategorys(searchRequest);
            var variantApplyItems = GetLinkedVariantOptions(searchRequest);
            var modifierOptionApplyItems = GetLinkedModifierOptions(searchRequest);
            // Union merges the four lists and drops entries that compare equal.
            result.ApplyToList = itemApplyItems.Union(cateogoryApplyItems).Union(variantApplyItems).Union(modifierOptionApplyItems).ToList();

            return result;
        }
        /// <summary>
        /// Creates the group when id is Guid.Empty, otherwise updates the stored group; a non-empty
        /// id with no stored row is rejected. Returns the saved group re-read through GetById.
        /// </summary>
        public async Task<ModifierGroupContract> CreateOrUpdate(Guid id, ModifierGroupContract contract)
        {
            // Runs first so the contract's lists are non-null and the option defaults are in place
            // before anything is mapped.
            PreUpsertValidation(contract, id);

            ModifierGroup editModifierGroup;
            if (id != Guid.Empty)
            {
                editModifierGroup = _dbContext.ModifierGroups.FirstOrDefault(a => a.ModifierGroupID == id);
                if (editModifierGroup is null)
                    throw new HttpResponseException(ErrorType.Validation, "Modifier Group not found.");
            }
            else
            {
                editModifierGroup = new ModifierGroup();
            }

            // Child rows built later take contract.ModifierGroupID as their parent key, so it is
            // set from the entity before any of them are built.
            contract.ModifierGroupID = editModifierGroup.ModifierGroupID;
            contract.MapToModel(editModifierGroup);

            // Top-level options belong to no sub-group; only options pulled out of SubGroups in
            // NormalizeContract get a SubModifierGroupID.
            contract.ModifierOptions = contract.ModifierOptions.Select((a) =>
            {
                a.SubModifierGroupID = null;
                return a;
            }).ToList();

            NormalizeContract(contract);
            // Must run after NormalizeContract, because it matches links against the final option
            // ids, including ids created there.
            var optionModifiers = NormalizeOptionModifier(contract);
            // Clears the child collections the mapping may have filled, so the group is saved on
            // its own. The Update calls below write the children.
            editModifierGroup.ModifierOptions = null;
            editModifierGroup.SubGroups = null;
            await using var transaction = await _dbContext.Database.BeginTransactionAsync();

            try
            {
                // The first SaveChanges stores the group row before any child rows that point at
                // it are staged.
                await UpdateEntityAsync(editModifierGroup);
                await _dbContext.SaveChangesAsync();
                // Sub-groups are staged before options, whose SubModifierGroupID refers to them.
                // All child changes are written by the second SaveChanges.
                UpdateSubGroups(contract);
                UpdateOption(contract);
                UpdateLinkedModifier(contract);
                UpdateOptionModifier(contract, optionModifiers);
                await _dbContext.SaveChangesAsync();
                await transaction.CommitAsync();
            }
            catch (Exception e)
            {
                // Rolls back so no partial set of group and child rows remains, then rethrows to
                // the caller.
                await transaction.RollbackAsync();
                throw e;
            }

            // Re-reads the group so the result reflects the stored state, including sort numbers
            // and sub-group nesting.
            return await this.GetById(editModifierGroup.ModifierGroupID);
        }

        /// <summary>
        /// Queries run in the order item, variant, modifier option, category, and each known Type
        /// returns right after its own query. For example, Type Variant runs two queries and
        /// Category runs all four. Any other Type returns the union of all four lists.
        /// </summary>
        public async Task<List<LinkedModifierContract>> GetLinkedModifier(SearchLinkedItemRequest searchLinkedItemRequest)
        {
            var itemApplyItems = GetLinkedProducts(searchLinkedItemRequest);
            if (searchLinkedItemRequest.Type == LinkedModifierType.Item) return itemApplyItems;
            var variantApplyItems = GetLinkedVariantOptions(searchLinkedItemRequest);
            if (searchLinkedItemRequest.Type == LinkedModifierType.Variant) return variantApplyItems;
            var modifierApplyOptions = GetLinkedModifierOptions(searchLinkedItemRequest);
            if (searchLinkedItemRequest.Type == LinkedModifierType.Modifier) return modifierApplyOptions;
            var cateogoryApplyItems = GetLinkedCategorys(searchLinkedItemRequest);
            if (searchLinkedItemRequest.Type == LinkedModifierType.Category) return cateogoryApplyItems;
            return itemApplyItems.Union(cateogoryApplyItems).Union(variantApplyItems).Union(modifierApplyOptions).ToList();

        }

        /// <summary>
        /// In each GetLinked method, a null ModifierGroupID or LinkedItemID means no filter on that
        /// field, so both null returns every row of that link table.
        /// </summary>
        private List<LinkedModifierContract> GetLinkedCategorys(SearchLinkedItemRequest searchLinkedItemRequest)
        {
            return _dbContext.ItemCategoryModifiers.Include(im => im.ModifierGroup).Include(mg => mg.ItemCategory).Where(i => searchLinkedItemRequest.ModifierGroupID == null || i.ModifierGroupID == searchLinkedItemRequest.ModifierGroupID)
                .Where(i => searchLinkedItemRequest.LinkedItemID == null || i.ItemCategoryID == searchLinkedItemRequest.LinkedItemID)
                .Select(a =>
                    LinkedModifierContract.MapToLinkedContract(a, a.ModifierGroup.Name)).ToList();
        }
        /// <summary>
        /// The name passed to the mapping is OptionModifierGroup's name, the group being attached,
        /// while the ModifierGroupID filter applies to the link row's own ModifierGroupID.
        /// </summary>
        private List<LinkedModifierContract> GetLinkedModifierOptions(SearchLinkedItemRequest searchLinkedItemRequest)
        {
            return _dbContext.ModifierOptionModifiers.Include(im => im.ModifierOption)
                .ThenInclude(mg => mg.Item)
                .Include(a => a.ModifierOption)
                .ThenInclude(a => a.ModifierGroup).Where(i => searchLinkedItemRequest.ModifierGroupID == null || i.ModifierGroupID == searchLinkedItemRequest.ModifierGroupID)
                .Where(i => searchLinkedItemRequest.LinkedItemID == null || i.ModifierOptionID == searchLinkedItemRequest.LinkedItemID)
                .Select(a =>
                    LinkedModifierContract.MapToLinkedContract(a, a.OptionModifierGroup.Name)).ToList();
        }
        private List<LinkedModifierContract> GetLinkedVariantOptions(SearchLinkedItemRequest searchLinkedItemRequest)
        {
            return _dbContext.VariantOptionModifiers.Include(im => im.VariantOption)
                .ThenInclude(vg => vg.VariantGroup)
                .Include(a => a.ModifierGroup)
                .Where(i => searchLinkedItemRequest.ModifierGroupID == null || i.ModifierGroupID == searchLinkedItemRequest.ModifierGroupID)
                .Where(i => searchLinkedItemRequest.LinkedItemID == null || i.VariantOptionID == searchLinkedItemRequest.LinkedItemID)
                .Select(a =>
                    LinkedModifierContract.MapToLinkedContract(a, a.ModifierGroup.Name)).ToList();
        }
        private List<LinkedModifierContract> GetLinkedProducts(SearchLinkedItemRequest searchLinkedItemRequest)
        {
            return _dbContext.ItemModifiers.Include(im => im.ModifierGroup)
                .Include(mg => mg.Item)
                .Where(i => searchLinkedItemRequest.ModifierGroupID == null || i.ModifierGroupID == searchLinkedItemRequest.ModifierGroupID)
                .Where(i => searchLinkedItemRequest.LinkedItemID == null || i.ItemID == searchLinkedItemRequest.LinkedItemID)
                .Select(item =>
                    LinkedModifierContract.MapToLinkedContract(item, item.ModifierGroup.Name)
                 ).ToList();
        }

        /// <summary>
        /// Loads the group with options, their location settings and modifier links, sub-groups,
        /// and all four kinds of link rows. Every one of them is soft-deleted and saved in one
        /// SaveChanges. A missing id raises a 404.
        /// </summary>
        public async Task Delete(Guid id)
        {
            var modifierGroup = _dbContext.ModifierGroups
                .Include(a => a.ModifierOptions)
                .ThenInclude(a => a.LocationModifierOptions)
                .Include(a => a.ModifierOptions)
                .ThenInclude(a => a.ModifierOptionModifiers)
                .Include(a => a.SubGroups)
                .Include(a => a.ItemCategoryModifiers)
                .Include(a => a.ItemModifiers)
                .Include(a => a.VariantOptionModifiers)
                .Include(a => a.ModifierOptionModifiers)
                .FirstOrDefault(a => a.ModifierGroupID == id);
            if (modifierGroup is null)
                throw new HttpResponseException(ErrorType.Validation, "Modifier not found.", null, StatusCodes.Status404NotFound);

            List<ZaldaTix.Shared.Data.ISoftDeleteEntity> entities = new List<ZaldaTix.Shared.Data.ISoftDeleteEntity>();

            entities.Add(modifierGroup);
            entities.AddRange(modifierGroup.SubGroups);
            entities.AddRange(modifierGroup.ModifierOptions);
            // Both the links that attach other groups to this group's options and this group's own
            // links as a modifier are marked, so nothing keeps pointing at a deleted option or
            // group.
            entities.AddRange(modifierGroup.ModifierOptions.SelectMany(a => a.LocationModifierOptions));
            entities.AddRange(modifierGroup.ModifierOptions.SelectMany(a => a.ModifierOptionModifiers));
            entities.AddRange(modifierGroup.ItemModifiers);
            entities.AddRange(modifierGroup.ItemCategoryModifiers);
            entities.AddRange(modifierGroup.VariantOptionModifiers);
            entities.AddRange(modifierGroup.ModifierOptionModifiers);

            SetDelete(entities);

            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Each id is deleted and saved on its own, with no shared transaction. If a later id is
        /// not found, the ids before it stay deleted and the rest are not touched. An empty array
        /// does nothing.
        /// </summary>
        public async Task DeleteMany(Guid[] ids)
        {
            foreach (var id in ids)
            {
                await this.Delete(id);
            }
        }

        /// <summary>
        /// The min and max checks apply to every link. The target-exists check applies only to new
        /// links, those with an empty ItemModifierID, and looks up sub.ItemID in the table that
        /// matches sub.Type. Any other Type passes the lookup.
        /// </summary>
        private void ValidateLinkedModifier(LinkedModifierContract sub, int optionsCount)
        {
            ValidateMinMaxSelection(sub.MinSelectedOptions, sub.MaxSelectedOptions, optionsCount);
            if (sub.ItemModifierID == Guid.Empty)
            {
                bool notFound = false;
                switch (sub.Type)
                {
                    case LinkedModifierType.Item:
                        if (_dbContext.Items.Find(sub.ItemID) == null) notFound = true;
                        break;
                    case LinkedModifierType.Category:
                        if (_dbContext.ItemCategories.Find(sub.ItemID) == null) notFound = true;
                        break;
                    case LinkedModifierType.Variant:
                        if (_dbContext.VariantOptions.Find(sub.ItemID) == null) notFound = true;
                        break;
                    case LinkedModifierType.Modifier:
                        if (_dbContext.ModifierOptions.Find(sub.ItemID) == null) notFound = true;
                        break;

                }
                if (notFound) throw new HttpResponseException(ErrorType.Validation, "Apply item not found.");
            }
        }

        /// <summary>
        /// A null bound skips its check, and min equal to max is allowed. For example, min 3 and
        /// max 2 fails, and max 5 with four options fails. Min null with max 4 and four options
        /// passes.
        /// </summary>
        public static void ValidateMinMaxSelection(int? min, int? max, int optionsCount)
        {
            if (max != null && min != null && min > max)
            {
                throw new HttpResponseException(ErrorType.Validation, "Min. selection must not be greater than the Max. selection.");
            }
            if (max != null && max > optionsCount)
            {
                throw new HttpResponseException(ErrorType.Validation, "Max. selection must not be greater than selectable option.");
            }
        }

        /// <summary>
        /// Replaces null lists with empty ones so later steps can iterate without null checks. At
        /// least one top-level option is required; sub-group options alone do not count.
        /// </summary>
        private void PreUpsertValidation(ModifierGroupContract contract, Guid id)
        {
            contract.ModifierOptions = contract.ModifierOptions ?? new List<ModifierOptionContract>();
            contract.ApplyToList = contract.ApplyToList ?? new List<LinkedModifierContract>();
            contract.OptionModifiers = contract.OptionModifiers ?? new List<LinkedModifierContract>();
            contract.SubGroups = contract.SubGroups ?? new List<SubModifierGroupContract>();

            if (contract.Name == string.Empty || contract.Name is null)
            {
                throw new HttpResponseException(ErrorType.Validation, "modifier.error.name_is_require");
            }
            if (contract.ModifierOptions == null || contract.ModifierOptions.Count < 1)
            {
                throw new HttpResponseException(ErrorType.Validation, "modifier.option.error.required_more_options");
            }

            // The option checks below cover the sub-group options too.
            var options = contract.ModifierOptions.Concat(contract.SubGroups.SelectMany(g => g.ModifierOptions)).ToList();
            // An option sent with no location settings gets one entry that is available for
            // selection and adds no price, so later steps can always read element 0.
            options.ForEach((m) =>
            {
                if (m.LocationModifierOptions == null || m.LocationModifierOptions.Count == 0)
                {
                    m.LocationModifierOptions = new LocationModifierOptionContract[]
                  {
                      new LocationModifierOptionContract()
                      {
                           IsAvailableForSelection = true,
                           PriceAdd = 0,
                      }
                  };
                }
            });

            // Only the first location entry's price is checked. Additive options may not lower the
            // price and subtractive options may not raise it; a price of zero passes for both.
            if (options.Any(
       m => (m.Type == ModifierOptionType.Additive && m.LocationModifierOptions.ElementAt(0).PriceAdd < 0) ||
            (m.Type == ModifierOptionType.Subtractive && m.LocationModifierOptions.ElementAt(0).PriceAdd > 0)
                )
            )
            {
                throw new HttpResponseException(ErrorType.Validation, "modifier.option.error.wrong_price_or_type");
            }
            // Custom groups need a display name on every option, and item-backed groups need an
            // ItemID on every option, sub-group options included.
            if (contract.OptionType == ModifierGroupOptionType.Custom)
            {
                if (options.Any(a => a.DisplayName == string.Empty || a.DisplayName == null))
                {
                    throw new HttpResponseException(ErrorType.Validation, "modifier.option.error.displayName_is_require");
                }
            }

            if (contract.OptionType == ModifierGroupOptionType.UseItemAsOption)
            {
                if (options.Any(a => a.ItemID == null))
                {
                    throw new HttpResponseException(ErrorType.Validation, "modifier.option.error.itemId_is_require");
                }
            }
            // Compares the name against every stored group's name, passing the id being saved
            // along with the name.
            InputValidationUtils.ValidateStringDuplications(
                _dbContext.ModifierGroups.Select(v => new Tuple<Guid, string>(v.ModifierGroupID, v.Name)),
                id, contract.Name, "modifier.error.duplicate"
             );

            // The sub-group check and the custom option-name check pass an empty stored list and
            // compare only the incoming names. The option-name check covers only top-level
            // options.
            InputValidationUtils.ValidateStringDuplications(
                new List<Tuple<Guid, string>>(),
                contract.SubGroups.Select(v => new Tuple<Guid, string>(v.SubModifierGroupID, v.Name)),
                 "modifier.error.duplicate"
             );
            if (contract.OptionType == ModifierGroupOptionType.Custom)
            {
                InputValidationUtils.ValidateStringDuplications(
                    new List<Tuple<Guid, string>>(),
                    contract.ModifierOptions.Select(v => new Tuple<Guid, string>(v.ModifierOptionID, v.DisplayName)),
                     "modifier.error.duplicate"
                 );
            }
        }


        /// <summary>
        /// Each MapContractTo method checks that the target row exists, converts the link contract
        /// to its entity shape and maps it onto a new, untracked entity with a fresh
        /// LastModifiedOn. The caller marks it Added or Modified, relying on the key carried over
        /// from the contract. Items must also be sellable.
        /// </summary>
        private ItemModifier MapContractToItemModifier(LinkedModifierContract contract)
        {
            if (_dbContext.Items.FirstOrDefault(i => i.ItemID == contract.ItemID && i.IsSellable) is null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Item not found or has not been modified.");

            }
            var updateItem = LinkedModifierContract.BackToItem(contract);
            var itemModifier = new ItemModifier();
            updateItem.MapToModel(itemModifier);
            itemModifier.LastModifiedOn = DateTime.Now;
            return itemModifier;
        }

        private ItemCategoryModifier MapContractToItemCategoryModifier(LinkedModifierContract contract)
        {
            if (_dbContext.ItemCategories.FirstOrDefault(i => i.ItemCategoryID == contract.ItemID) is null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Category not found.");
            }
            var updateItem = LinkedModifierContract.BackToCategory(contract);
            var itemModifier = new ItemCategoryModifier();
            updateItem.MapToModel(itemModifier);
            itemModifier.LastModifiedOn = DateTime.Now;
            return itemModifier;
        }

        private VariantOptionModifier MapContractToVariantOptionModifier(LinkedModifierContract contract)
        {
            if (_dbContext.VariantOptions.FirstOrDefault(i => i.VariantOptionID == contract.ItemID) is null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Variant Option not found.");
            }
            var updateItem = LinkedModifierContract.BackToVariant(contract);
            var itemModifier = new VariantOptionModifier();
            updateItem.MapToModel(itemModifier);
            itemModifier.LastModifiedOn = DateTime.Now;
            return itemModifier;
        }

        private ModifierOptionModifier MapContractToModifierOptionModifier(LinkedModifierContract contract)
        {
            if (_dbContext.ModifierOptions.FirstOrDefault(i => i.ModifierOptionID == contract.ItemID) is null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Modifier Option not found.");
            }
            var updateItem = LinkedModifierContract.BackToModifier(contract);
            var itemModifier = new ModifierOptionModifier();
            updateItem.MapToModel(itemModifier);
            itemModifier.LastModifiedOn = DateTime.Now;
            return itemModifier;
        }

        /// <summary>
        /// SoftDelete only changes the entity in memory. Setting the state to Modified attaches
        /// entities that were loaded untracked and makes the next SaveChanges write the change.
        /// </summary>
        private void SetDelete(IEnumerable<ZaldaTix.Shared.Data.ISoftDeleteEntity> entities)
        {
            foreach (var entity in entities)
            {
                entity.SoftDelete();
                _dbContext.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            }
        }

        /// <summary>
        /// Options are sorted by SortNumber so callers see them in their stored order.
        /// </summary>
        private ModifierGroupContract fillModifierGroupContract(ModifierGroup modifierGroup)
        {
            var result = modifierGroup.MapToContract<ModifierGroupContract>();
            result.ModifierOptions = result.ModifierOptions.OrderBy((a) => a.SortNumber).ToList();
            return result;
        }

        /// <summary>
        /// A display name that is already set is kept. Without one, replaceDisplayName true takes
        /// the item's name, or "" when no item matches; otherwise it stays null. For example, a
        /// null display name and an item named Cheese give Cheese. ItemName and UOM fall back to
        /// "".
        /// </summary>
        private ModifierOptionContract fillModifierOptionItem(ModifierOptionContract option, bool replaceDisplayName = false)
        {
            var item = _dbContext.Items.Include((a) => a.UOM).FirstOrDefault((a) => a.ItemID == option.ItemID);

            option.DisplayName = option.DisplayName ?? (replaceDisplayName ? item?.Name ?? "" : option.DisplayName);
            option.ItemName = item?.Name ?? "";
            option.UOM = item?.UOM?.Symbol ?? "";
            return option;
        }

        /// <summary>
        /// Flattens sub-group options into ModifierOptions and gives every option this group's id
        /// and an id of its own. For example, two top-level options plus a new sub-group S with
        /// three options give a five-item list. S receives a new Guid, which its three options
        /// carry as SubModifierGroupID, and S.ModifierOptions becomes null. The list order,
        /// top-level options first, becomes the sort order in UpdateOption.
        /// </summary>
        private void NormalizeContract(ModifierGroupContract contract)
        {
            contract.ModifierOptions = contract.ModifierOptions.Select((a) =>
            {
                a.SubModifierGroupID = null;
                return a;
            }).ToList();
            foreach (var subGroup in contract.SubGroups)
            {
                // Sub-group ids are fixed here so the options and UpdateSubGroups agree on the
                // same value.
                if (subGroup.SubModifierGroupID == Guid.Empty)
                {
                    subGroup.SubModifierGroupID = Guid.NewGuid();
                }

                contract.ModifierOptions.AddRange(subGroup.ModifierOptions.Select((a) =>
                {
                    a.SubModifierGroupID = subGroup.SubModifierGroupID;
                    return a;
                }));
                subGroup.ModifierOptions = null;
            }

            contract.ModifierOptions = contract.ModifierOptions.Select((a) =>
            {
                a.ModifierGroupID = contract.ModifierGroupID;
                a.ModifierOptionID = a.ModifierOptionID == Guid.Empty ? Guid.NewGuid() : a.ModifierOptionID;
                return a;
            }).ToList();
        }

        /// <summary>
        /// Collects the option-level modifier links that belong to this contract's options,
        /// sub-group options included. New options get their ids in NormalizeContract, so a link
        /// can also match an option by display name, with a null link name compared as "".
        /// </summary>
        private List<ModifierOptionModifierContract> NormalizeOptionModifier(ModifierGroupContract contract)
        {
            List<ModifierOptionModifierContract> optionModifiers = new ();
            contract.ModifierOptions.ForEach((m) =>
            {
                if (contract.OptionType == ModifierGroupOptionType.UseItemAsOption)
                {
                    fillModifierOptionItem(m, true);
                }
                optionModifiers.AddRange(contract.OptionModifiers.Where((a) => a.ItemID == m.ModifierOptionID || m.DisplayName == (a.Name ?? ""))
                .Select((a) =>
                {
                    // The link's ItemID is overwritten with the option id it matched, so a link
                    // matched by name now points at the option's real id.
                    a.ItemID = m.ModifierOptionID;
                    return LinkedModifierContract.BackToModifier(a);
                }));
            }
            );
            return optionModifiers;
        }

        /// <summary>
        /// Stored links for this contract's options are loaded untracked and matched by
        /// ModifierOptionModifierID. A match is updated, anything unmatched is added, and stored
        /// links that were not sent are soft-deleted.
        /// </summary>
        private void UpdateOptionModifier(ModifierGroupContract contract, List<ModifierOptionModifierContract> optionModifiers)
        {

            var modifierOptionIDs = contract.ModifierOptions.Select((a) => a.ModifierOptionID);
            List<ModifierOptionModifier> existOptionModifiers = _dbContext.ModifierOptionModifiers.Where((a) => modifierOptionIDs.Contains(a.ModifierOptionID)).AsNoTracking().ToList();
            foreach (var optionModifier in optionModifiers)
            {
                var newModifierOptionModifier = existOptionModifiers.FirstOrDefault((om) => om.ModifierOptionModifierID == optionModifier.ModifierOptionModifierID);
                // The attached group must exist, and the selection bounds are checked against that
                // group's option count, not this group's.
                var modifierGroup = _dbContext.ModifierGroups.Include((mg) => mg.ModifierOptions).AsNoTracking().FirstOrDefault((mg) => mg.ModifierGroupID == optionModifier.ModifierGroupID);
                if (modifierGroup is null)
                {
                    throw new HttpResponseException(ErrorType.Validation, "Modifier Group not found.");
                }
                ValidateMinMaxSelection(optionModifier.MinSelectedOptions, optionModifier.MaxSelectedOptions, modifierGroup.ModifierOptions.Count);

                if (newModifierOptionModifier != null)
                {
                    // Removing the match leaves existOptionModifiers holding only rows that were
                    // not resent, which is what SetDelete receives.
                    existOptionModifiers.Remove(newModifierOptionModifier);
                    optionModifier.MapToModel(newModifierOptionModifier);
                    newModifierOptionModifier.LastModifiedOn = DateTime.Now;
                    _dbContext.ModifierOptionModifiers.Update(newModifierOptionModifier);
                }
                else
                {
                    newModifierOptionModifier = new ModifierOptionModifier();
                    optionModifier.MapToModel(newModifierOptionModifier);
                    newModifierOptionModifier.LastModifiedOn = DateTime.Now;
                    _dbContext.Entry(newModifierOptionModifier).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                }

            }
            SetDelete(existOptionModifiers);
        }
        /// <summary>
        /// Reconciles the group's links to items, categories, variant options and modifier options.
        /// Each sent entry is validated, then matched by ItemModifierID against that table's own id
        /// column. A match is saved as Modified and removed from the leftover list; anything
        /// unmatched gets this group's id and is added.
        /// </summary>
        private void UpdateLinkedModifier(ModifierGroupContract contract)
        {
            List<ItemModifier> existModifiers = _dbContext.ItemModifiers.Where((a) => a.ModifierGroupID == contract.ModifierGroupID).AsNoTracking().ToList();
            List<ItemCategoryModifier> existCategoryModifiers = _dbContext.ItemCategoryModifiers.Where((a) => a.ModifierGroupID == contract.ModifierGroupID).AsNoTracking().ToList();
            List<VariantOptionModifier> existVariantOptionModifiers = _dbContext.VariantOptionModifiers.Where((a) => a.ModifierGroupID == contract.ModifierGroupID).AsNoTracking().ToList();
            List<ModifierOptionModifier> existModifierOptionModifiers = _dbContext.ModifierOptionModifiers.Where((a) => a.ModifierGroupID == contract.ModifierGroupID).AsNoTracking().ToList();

            foreach (var applyItem in contract.ApplyToList)
            {
                // The bounds use the flattened option count; with two top-level and three
                // sub-group options, max 5 passes and 6 fails.
                ValidateLinkedModifier(applyItem, contract.ModifierOptions.Count);
                switch (applyItem.Type)
                {
                    case LinkedModifierType.Item:
                        var existingItemModifier = existModifiers.FirstOrDefault((a) => a.ItemModifierID == applyItem.ItemModifierID);
                        if (existingItemModifier != null)
                        {
                            existModifiers.Remove(existingItemModifier);
                            var mapItem = MapContractToItemModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        else
                        {
                            applyItem.ModifierGroupID = contract.ModifierGroupID;
                            var mapItem = MapContractToItemModifier(applyItem);
                            _dbContext.ItemModifiers.Add(mapItem);

                        }
                        break;
                    case LinkedModifierType.Category:
                        var existingCategoryModifier = existCategoryModifiers.FirstOrDefault((a) => a.ItemCategoryModifierID == applyItem.ItemModifierID);
                        if (existingCategoryModifier != null)
                        {
                            existCategoryModifiers.Remove(existingCategoryModifier);
                            var mapItem = MapContractToItemCategoryModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        else
                        {
                            applyItem.ModifierGroupID = contract.ModifierGroupID;
                            var mapItem = MapContractToItemCategoryModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                        break;
                    case LinkedModifierType.Variant:
                        var existingVariantModifier = existVariantOptionModifiers.FirstOrDefault((a) => a.VariantOptionModifierID == applyItem.ItemModifierID);
                        if (existingVariantModifier != null)
                        {
                            existVariantOptionModifiers.Remove(existingVariantModifier);
                            var mapItem = MapContractToVariantOptionModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        else
                        {
                            applyItem.ModifierGroupID = contract.ModifierGroupID;
                            var mapItem = MapContractToVariantOptionModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                        break;
                    case LinkedModifierType.Modifier:
                        var existingModifierOptionModifier = existModifierOptionModifiers.FirstOrDefault((a) => a.ModifierOptionModifierID == applyItem.ItemModifierID);

                        if (existingModifierOptionModifier != null)
                        {
                            existModifierOptionModifiers.Remove(existingModifierOptionModifier);
                            var mapItem = MapContractToModifierOptionModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        else
                        {
                            applyItem.ModifierGroupID = contract.ModifierGroupID;
                            var mapItem = MapContractToModifierOptionModifier(applyItem);
                            _dbContext.Entry(mapItem).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                        break;
                }
            }
            // Stored links of each kind that were not resent are soft-deleted. An entry with an
            // unknown Type is validated but never written.
            SetDelete(existModifiers);
            SetDelete(existCategoryModifiers);
            SetDelete(existVariantOptionModifiers);
            SetDelete(existModifierOptionModifiers);
        }
        /// <summary>
        /// Options are numbered 1, 2, 3 in list order, and an empty display name is stored as null.
        /// A matched option is updated along with its first location setting; an unmatched one is
        /// added with one location setting. Stored options that were not sent are soft-deleted.
        /// </summary>
        private void UpdateOption(ModifierGroupContract contract)
        {
            List<ModifierOption> existModifierOptions = _dbContext.ModifierOptions.Include(a => a.LocationModifierOptions).AsNoTracking().Where((a) => a.ModifierGroupID == contract.ModifierGroupID).ToList();
            int sortNumber = 1;
            foreach (var mo in contract.ModifierOptions.ToList())
            {
                // Exist Modifier Option update sortNumber
                var matchOption = existModifierOptions.FirstOrDefault((o) => o.ModifierOptionID == mo.ModifierOptionID);

                mo.DisplayName = string.IsNullOrEmpty(mo.DisplayName) ? null : (mo.DisplayName) ;
                if (matchOption != null)
                {
                    existModifierOptions.Remove(matchOption);
                    LocationModifierOption exsistLM;
                    var isNew = false;
                    // Only the first stored location setting is reused; when the option has none,
                    // a new one is added.
                    if (matchOption.LocationModifierOptions.Count > 0)
                    {
                        exsistLM = matchOption.LocationModifierOptions.ElementAt(0);

                    }
                    else
                    {
                        exsistLM = new();
                        isNew = true;

                    }
                    // PreUpsertValidation gave every option at least one location entry, so this
                    // branch runs for each option that passed through it.
                    if (mo.LocationModifierOptions.Count != 0)
                    {
                        var newLM = mo.LocationModifierOptions.ElementAt(0);

                        // Copying the stored id and option id onto the incoming entry before
                        // mapping keeps the update on the same row and under the same option.
                        newLM.LocationModifierOptionID = exsistLM.LocationModifierOptionID;
                        newLM.ModifierOptionID = mo.ModifierOptionID;
                        newLM.MapToModel(exsistLM);
                        exsistLM.LastModifiedOn = DateTime.Now;
                        if (isNew)
                        {
                            _dbContext.Entry(exsistLM).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                        }
                        else
                        {
                            _dbContext.Entry(exsistLM).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }

                    }

                    mo.MapToModel(matchOption);
                    matchOption.SortNumber = sortNumber++;
                    // Clearing the collection stops Update from also attaching the location
                    // settings, which are handled above with explicit states.
                    matchOption.LocationModifierOptions = null;
                    matchOption.LastModifiedOn = DateTime.Now;
                    _dbContext.ModifierOptions.Update(matchOption);
                }
                else
                { // New Modifier Option
                    // Item-backed groups need the option's item to exist before a new option row
                    // is added.
                    if (contract.OptionType == ModifierGroupOptionType.UseItemAsOption)
                    {
                        if (_dbContext.Items.FirstOrDefault((a) => a.ItemID == mo.ItemID) is null)
                        {
                            throw new HttpResponseException(ErrorType.Validation, "Item option not found.");
                        }
                    }
                    var newMO = mo.MapToModel<ModifierOption>();
                    newMO.SortNumber = sortNumber++;
                    newMO.LastModifiedOn = DateTime.Now;
                    // Guarantees that each new option is stored with one location setting, which
                    // the next lines then stamp and add.
                    if (newMO.LocationModifierOptions.Count == 0)
                    {
                        newMO.LocationModifierOptions.Add(new LocationModifierOption());
                    }

                    var newLM = newMO.LocationModifierOptions.ElementAt(0);
                    newLM.ModifierOptionID = mo.ModifierOptionID;
                    newLM.MapToModel<LocationModifierOption>();
                    newLM.LastModifiedOn = DateTime.Now;

                    _dbContext.Entry(newLM).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                    _dbContext.Entry(newMO).State = Microsoft.EntityFrameworkCore.EntityState.Added;
                }
            }
            SetDelete(existModifierOptions);
        }
        /// <summary>
        /// Sub-groups are matched by id. A match is updated and removed from the leftover list, a
        /// new one is added under the id NormalizeContract gave it, and stored sub-groups not sent
        /// are soft-deleted.
        /// </summary>
        private void UpdateSubGroups(ModifierGroupContract contract)
        {
            List<SubModifierGroup> existSubGroups = _dbContext.SubModifierGroups.AsNoTracking().Where((a) => a.ModifierGroupID == contract.ModifierGroupID).ToList();
            foreach (var sub in contract.SubGroups)
            {
                sub.ModifierGroupID = contract.ModifierGroupID;
                var matchModifierSubGroup = existSubGroups.FirstOrDefault((a) => a.SubModifierGroupID == sub.SubModifierGroupID);
                if (matchModifierSubGroup != null)
                {
                    existSubGroups.Remove(matchModifierSubGroup);
                    sub.MapToModel(matchModifierSubGroup);
                    matchModifierSubGroup.LastModifiedOn = DateTime.Now;
                    _dbContext.Entry(matchModifierSubGroup).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                }
                else
                {
                    var newMSG = sub.MapToModel<SubModifierGroup>();
                    _dbContext.Entry(newMSG).State = Microsoft.EntityFrameworkCore.EntityState.Added;

                }
            }
            SetDelete(existSubGroups);
        }

        /// <summary>
        /// Lists the ids of ModifierGroups that are not reachable from the given modifier group
        /// </summary>
        public async Task<List<Guid>> ListNonChildModifierGroupIds(Guid rootModifierId) 
        {   //BFS
            // Keyed by the id of each group or option. Nodes are created by addNewNode, so every
            // id that appears in an adjacency set is also a key.
            Dictionary<Guid, Node> adjMat = new Dictionary<Guid, Node>();

            var modifierOptionModifiers = await _dbContext.ModifierOptionModifiers.ToListAsync();
            // Each modifier-option link gives an edge from the link's ModifierGroupID to its
            // ModifierOptionID.
            foreach (ModifierOptionModifier optionModifier in modifierOptionModifiers)
            {
                //ModifierGroup -> ModifierOption
                Guid groupId = optionModifier.ModifierGroupID;
                Guid optionId = optionModifier.ModifierOptionID;

                addNewNode(adjMat, groupId, optionId);
                adjMat[groupId].AdjacencyIds.Add(optionId);
            }

            var modifierOptions = await _dbContext.ModifierOptions.ToListAsync();
            // Each option gives an edge to the group that owns it.
            foreach (ModifierOption option in modifierOptions)
            {
                //ModifierOption -> ModifierGroup
                Guid groupId = option.ModifierGroupID;
                Guid optionId = option.ModifierOptionID;

                addNewNode(adjMat, groupId, optionId);
                adjMat[optionId].AdjacencyIds.Add(groupId);
            }
            var excludingIds = new List<Guid>();

            // A group that appears in no link and owns no option is not in the graph, and the
            // method then returns an empty list.
            if (!adjMat.ContainsKey(rootModifierId))
            {
                return new List<Guid>();
            }

            var visited = new HashSet<Guid> ();

            var queue = new Queue<Node>();
            queue.Enqueue(adjMat[rootModifierId]);

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                // A node is marked when it is dequeued, so it can be queued more than once before
                // then. The resulting repeats in excludingIds make no difference, because Except
                // works as a set.
                visited.Add(node.Id);

                if (node.IsGroup)
                {
                    // The root group and every group reached from it are excluded from the result.
                    excludingIds.Add(node.Id);
                }

                foreach (Guid adjGroupId in node.AdjacencyIds)
                {
                    if (!visited.Contains(adjGroupId))
                    {
                        queue.Enqueue(adjMat[adjGroupId]);
                    }
                }
            }

            var allGroupIds = await _dbContext.ModifierGroups.Select((e) => e.ModifierGroupID).ToListAsync();

            // Returns the ids of all stored groups that the walk did not reach.
            return allGroupIds.Except(excludingIds).ToList();
        }

        /// <summary>
        /// Creates the group node and the option node when missing, so the adjacency adds and the
        /// lookups during the walk always find a key. An id that is already present keeps the node
        /// and IsGroup value it was first given.
        /// </summary>
        private void addNewNode(Dictionary<Guid, Node> adjMat, Guid groupId, Guid optionId)
        {
            if (!adjMat.ContainsKey(groupId))
            {
                adjMat.Add(groupId, new Node()
                {
                    Id = groupId,
                    IsGroup = true,
                    AdjacencyIds = new HashSet<Guid>()
                });
            }

            if (!adjMat.ContainsKey(optionId))
            {
                adjMat.Add(optionId, new Node()
                {
                    Id = optionId,
                    IsGroup = false,
                    AdjacencyIds = new HashSet<Guid>()
                });
            }
        }
    }
}
