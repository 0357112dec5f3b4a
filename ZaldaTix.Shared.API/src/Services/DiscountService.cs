/*
 * Manages discounts through an Entity Framework context: listing and reading them as contracts,
 * creating, updating, soft-deleting and toggling their active flag. Reads load a discount with its
 * item, item-category, order-channel, fulfillment-type and location rows, and
 * MapDiscountDetailContract turns those rows back into id lists split by component type. Writes
 * first run validateContract and map the contract onto the entity, then connectRelateEntities
 * stages inserts and soft deletes for each related set through the upsert and clear helpers. The
 * helpers only stage changes on the shared context, and each public write ends with one
 * SaveChangesAsync that saves all staged rows together.
 */
using Microsoft.EntityFrameworkCore;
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

namespace ZaldaTix.Shared.API.Services
{
    public class DiscountService : IDiscountService
    {
        /// <summary>
        /// Every method uses this one context. Helpers stage Add, Attach and UpdateRange changes
        /// here, and those changes reach the database only when a public method calls
        /// SaveChangesAsync.
        /// </summary>
        private DefaultDbContext _dbContext;

        public DiscountService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// With hasApplyTo false, each discount is returned as its mapped contract with only
        /// IsActive adjusted. With true, MapDiscountDetailContract also fills ApplyToIds, BuyIds,
        /// GetIds, OrderChannelIds and FulfillmentIds.
        /// </summary>
        public async Task<List<DiscountContract>> All(bool hasApplyTo)
        {
            // These includes are needed because MapDiscountDetailContract reads each of these
            // navigations in memory.
            var discounts = await _dbContext.Discounts
                .Include(e => e.DiscountItems)
                .Include(e => e.DiscountItemCategories)
                .Include(e => e.OrderChannels)
                .Include(e => e.OrderFulfillmentTypes)
                .Include(e => e.LocationDiscounts)
                .ToListAsync();
            if (!hasApplyTo)
            {
                return discounts
                    .Select(r =>
                    {
                        var contract = r.MapToContract<DiscountContract>();
                        // IsActive comes from the first location row, not from the discount
                        // itself. A discount with no location row keeps whatever value the mapping
                        // gave it.
                        if (r.LocationDiscounts != null && r.LocationDiscounts.Count > 0)
                        {
                            contract.IsActive = r.LocationDiscounts.ElementAt(0).IsActive;
                        }
                        return contract;
                    })
                    .ToList();
            }

            return discounts.Select(discount => MapDiscountDetailContract(discount)).ToList();
        }

        /// <summary>
        /// Builds the full contract. The id lists start empty, so a branch that finds nothing still
        /// returns empty lists rather than null. Non-BOGO discounts fill ApplyToIds from Default
        /// rows, while BOGO discounts fill BuyIds and GetIds from Buy and Get rows, picking item or
        /// category rows by the source setting. Example: a BOGO with BuyAnyItemFrom Category and
        /// GetAnyItemFrom Order gets BuyIds from its Buy category rows and an empty GetIds.
        /// </summary>
        private DiscountContract MapDiscountDetailContract(Discount model)
        {
            var contract = model.MapToContract<DiscountContract>();
            contract.ApplyToIds = new List<Guid>();
            contract.BuyIds = new List<Guid>();
            contract.GetIds = new List<Guid>();

            if ((model.LocationDiscounts?.Count ?? 0) > 0)
            {
                contract.IsActive = model.LocationDiscounts.ElementAt(0).IsActive;
            }

            if (model.Type != DiscountType.OrderByBogo)
            {
                if (model.AppliesTo == DiscountAppliesTo.ItemCategory)
                {
                    contract.ApplyToIds = extractItemCategoryIdsFromModel(model, DiscountComponentType.Default);
                }
                else if (model.AppliesTo == DiscountAppliesTo.Item)
                {
                    contract.ApplyToIds = extractItemIdsFromModel(model, DiscountComponentType.Default);
                }
            }
            else
            {
                // Any BuyAnyItemFrom value other than Category reads item rows.
                if (model.BuyAnyItemFrom == DiscountBuyItemFrom.Category)
                {
                    contract.BuyIds = extractItemCategoryIdsFromModel(model, DiscountComponentType.Buy);
                }
                else
                {
                    contract.BuyIds = extractItemIdsFromModel(model, DiscountComponentType.Buy);
                }

                // For any other GetAnyItemFrom value, such as Order, GetIds stays empty.
                if (model.GetAnyItemFrom == DiscountGetItemFrom.Category)
                {
                    contract.GetIds = extractItemCategoryIdsFromModel(model, DiscountComponentType.Get);
                }
                else if (model.GetAnyItemFrom == DiscountGetItemFrom.Item)
                {
                    contract.GetIds = extractItemIdsFromModel(model, DiscountComponentType.Get);
                }
            }

            // These navigations are read directly, so the model must come with OrderChannels and
            // OrderFulfillmentTypes loaded, as All and One load them.
            contract.OrderChannelIds = model.OrderChannels.Select(e => e.OrderChannelID).ToList();
            contract.FulfillmentIds = model.OrderFulfillmentTypes.Select(e => e.OrderFulfillmentTypeID).ToList();
            return contract;
        }

        /// <summary>
        /// Projects in the query through SelectTo, without loading any related rows.
        /// </summary>
        public Task<List<DiscountSlimModel>> AllSlims()
        {
            return _dbContext.Discounts
                .SelectTo<Discount, DiscountSlimModel>()
                .ToListAsync();
        }

        public async Task Create(DiscountContract contract)
        {
            // The id is made before validation so that the uniqueness checks can exclude it. Since
            // no row has this id yet, any name or code match counts as a duplicate.
            var newGuid = Guid.NewGuid();
            await validateContract(contract, newGuid);
            var model = contract.MapToModel<Discount>();
            model.DiscountID = newGuid;

            // Related rows are staged before the discount is added. They carry its DiscountID and
            // are saved with it in the single SaveChangesAsync below.
            await connectRelateEntities(model, contract);

            _dbContext.Discounts.Add(model);
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Soft-deletes every child set and then the discounts themselves for all the given ids,
        /// staging everything and saving once. An id with no rows simply matches nothing.
        /// </summary>
        public Task DeleteMany(Guid[] ids)
        {
            _dbContext.DiscountItems.Where(e => ids.Contains(e.DiscountID)).SoftDelete();
            _dbContext.DiscountItemCategories.Where(e => ids.Contains(e.DiscountID)).SoftDelete();
            _dbContext.DiscountOrderChannels.Where(e => ids.Contains(e.DiscountID)).SoftDelete();
            _dbContext.DiscountOrderFulfillmentTypes.Where(e => ids.Contains(e.DiscountID)).SoftDelete();
            _dbContext.LocationDiscounts.Where(e => ids.Contains(e.DiscountID)).SoftDelete();
            _dbContext.Discounts.Where(e => ids.Contains(e.DiscountID)).SoftDelete();

            return _dbContext.SaveChangesAsync();
        }

        public async Task<DiscountContract> One(Guid id)
        {
            var discount = await _dbContext.Discounts
                .Include(e => e.DiscountItems)
                .Include(e => e.DiscountItemCategories)
                .Include(e => e.OrderChannels)
                .Include(e => e.OrderFulfillmentTypes)
                .Include(e => e.LocationDiscounts)
                .FirstOrDefaultAsync(e => e.DiscountID == id);
            // Returns null when no discount has the id. Otherwise it returns the same detailed
            // mapping as All with hasApplyTo true.
            if (discount == null) return null;
            return MapDiscountDetailContract(discount);
        }

        /// <summary>
        /// Throws when the id is unknown, then validates with the id itself excluded so the
        /// discount may keep its own name and code. The contract is mapped onto the tracked entity,
        /// rows of component types the new Type no longer uses are soft-deleted, and
        /// connectRelateEntities syncs the rest.
        /// </summary>
        public async Task Update(Guid id, DiscountContract contract)
        {
            var existing = await _dbContext.Discounts.FirstOrDefaultAsync(e => e.DiscountID == id);
            if (existing == null) throw new ModelInvalidException("not found id");

            await validateContract(contract, id);
            contract.MapToModel(existing);

            // Switching to BOGO drops the Default rows of both kinds. Otherwise every row whose
            // ComponentType is not Default, meaning Buy and Get rows of both kinds, is dropped.
            if (contract.Type == DiscountType.OrderByBogo)
            {
                clearDiscountItemWithType(id, DiscountComponentType.Default);
                clearDiscountItemCategoryWithType(id, DiscountComponentType.Default);
            }
            else
            {
                var removingItems = _dbContext.DiscountItems
                    .Where(e => e.DiscountID == id && e.ComponentType != DiscountComponentType.Default);
                removingItems.SoftDelete();
                _dbContext.UpdateRange(removingItems);

                var removingItemCategories = _dbContext.DiscountItemCategories
                    .Where(e => e.DiscountID == id && e.ComponentType != DiscountComponentType.Default);
                removingItemCategories.SoftDelete();
                _dbContext.UpdateRange(removingItemCategories);
            }

            await connectRelateEntities(existing, contract);
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// The only accepted flag name is IsActive; any other name throws. The flag lives on the
        /// location row, which is created when the discount exists but has no such row, and is
        /// changed in place otherwise.
        /// </summary>
        public async Task UpdateFlag(Guid id, string flag, bool newValue)
        {
            if (flag == "IsActive")
            {
                var locationDiscount = await _dbContext.LocationDiscounts.FirstOrDefaultAsync(e => e.DiscountID == id);
                if (locationDiscount == null)
                {
                    // Without this check, a location row could be added for a discount id that
                    // does not exist.
                    if (!(await _dbContext.Discounts.AnyAsync(e => e.DiscountID == id)))
                    {
                        throw new ModelInvalidException("not found id");
                    }
                    else
                    {
                        _dbContext.Add(new LocationDiscount { DiscountID = id, IsActive = newValue });
                    }
                }
                else
                {
                    locationDiscount.IsActive = newValue;
                }
            }
            else
            {
                throw new ModelInvalidException("invalid flag name");
            }
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Stages the related rows to match the contract. Non-BOGO discounts sync only the Default
        /// rows of the kind named by AppliesTo, and an AppliesTo of neither kind touches no Default
        /// rows. BOGO discounts need both source settings and a non-empty BuyIds; they sync Buy
        /// rows of the chosen kind, clear Buy rows of the other kind, and do the same for Get
        /// unless GetAnyItemFrom is Order. Channels, fulfillments and the location row are synced
        /// in every case.
        /// </summary>
        private async Task connectRelateEntities(Discount model, DiscountContract contract)
        {
            if (contract.Type != DiscountType.OrderByBogo)
            {
                if (contract.AppliesTo == DiscountAppliesTo.ItemCategory)
                {
                    await upsertDiscountItemCategories(model.DiscountID, contract.ApplyToIds, DiscountComponentType.Default);
                }
                else if (contract.AppliesTo == DiscountAppliesTo.Item)
                {
                    await upsertDiscountItems(model.DiscountID, contract.ApplyToIds, DiscountComponentType.Default);
                }
            }
            else
            {
                // BOGO needs both values set, since their Value is read below.
                if (!contract.BuyAnyItemFrom.HasValue || !contract.GetAnyItemFrom.HasValue)
                {
                    throw new ModelInvalidException("buyAnyItemFrom and getAnyItemFrom must not be empty");
                }

                if (contract.BuyIds == null || contract.BuyIds.Count == 0)
                {
                    throw new ModelInvalidException("buyIds must not be empty");
                }
                else
                {
                    if (contract.BuyAnyItemFrom.Value == DiscountBuyItemFrom.Category)
                    {
                        await upsertDiscountItemCategories(model.DiscountID, contract.BuyIds, DiscountComponentType.Buy);
                        clearDiscountItemWithType(model.DiscountID, DiscountComponentType.Buy);
                    }
                    else
                    {
                        await upsertDiscountItems(model.DiscountID, contract.BuyIds, DiscountComponentType.Buy);
                        clearDiscountItemCategoryWithType(model.DiscountID, DiscountComponentType.Buy);
                    }
                }

                // Get ids are required only when the get source is a category or an item.
                if (contract.GetAnyItemFrom.Value != DiscountGetItemFrom.Order)
                {

                    if (contract.GetIds == null || contract.GetIds.Count == 0)
                    {
                        throw new ModelInvalidException("getIds must not be empty");
                    }
                    if (contract.GetAnyItemFrom.Value == DiscountGetItemFrom.Category)
                    {
                        await upsertDiscountItemCategories(model.DiscountID, contract.GetIds, DiscountComponentType.Get);
                        clearDiscountItemWithType(model.DiscountID, DiscountComponentType.Get);
                    }
                    else
                    {
                        await upsertDiscountItems(model.DiscountID, contract.GetIds, DiscountComponentType.Get);
                        clearDiscountItemCategoryWithType(model.DiscountID, DiscountComponentType.Get);
                    }
                }
                else
                {
                    // Order as the get source takes no ids. Syncing both kinds against empty lists
                    // soft-deletes every stored Get row, for example a Get item X and a Get
                    // category Y.
                    await upsertDiscountItemCategories(model.DiscountID, new List<Guid>(), DiscountComponentType.Get);
                    await upsertDiscountItems(model.DiscountID, new List<Guid>(), DiscountComponentType.Get);
                }
            }

            await upsertOrderChannels(model.DiscountID, contract.OrderChannelIds);
            await upsertOrderFulfillments(model.DiscountID, contract.FulfillmentIds);
            // IsActive from the contract is written to the location row, which is created when
            // missing.
            await upsertLocationDiscount(model.DiscountID, new LocationDiscountContract
            {
                IsActive = contract.IsActive,
            });
        }

        /// <summary>
        /// Syncs the stored item rows for one discount and component type to exactly itemIds. For
        /// example, stored {A, B} with itemIds [B, C] keeps B, adds C and soft-deletes A. Rows are
        /// loaded untracked, so the leftovers must be attached as Modified for the soft delete to
        /// be saved. A duplicate id in itemIds is taken once.
        /// </summary>
        private async Task upsertDiscountItems(Guid discountId, List<Guid> itemIds, DiscountComponentType type)
        {
            var discountItems = await _dbContext.DiscountItems.AsNoTracking().Where(e => e.DiscountID == discountId && e.ComponentType == type)
                .ToDictionaryAsync(e => e.ItemID);

            foreach (var itemId in itemIds.Distinct())
            {
                if (discountItems.ContainsKey(itemId))
                {
                    discountItems.Remove(itemId);
                }
                else
                {
                    // add new
                    _dbContext.DiscountItems.Add(new DiscountItem
                    {
                        DiscountID = discountId,
                        ItemID = itemId,
                        ComponentType = type,
                    });
                }
            }

            foreach (var item in discountItems.Values)
            {
                item.SoftDelete();
                _dbContext.Attach(item).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Works like upsertDiscountItems but is keyed by ItemCategoryID. ToDictionaryAsync throws
        /// if two stored rows for this discount and type share a category id.
        /// </summary>
        private async Task upsertDiscountItemCategories(Guid discountId, List<Guid> itemCategoryIds, DiscountComponentType type)
        {
            var discountItemCategories = await _dbContext.DiscountItemCategories
                .AsNoTracking()
                .Where(e => e.DiscountID == discountId && e.ComponentType == type)
                .ToDictionaryAsync(e => e.ItemCategoryID);

            foreach (var id in itemCategoryIds.Distinct())
            {
                if (discountItemCategories.ContainsKey(id))
                {
                    discountItemCategories.Remove(id);
                }
                else
                {
                    // add new
                    _dbContext.DiscountItemCategories.Add(new DiscountItemCategory
                    {
                        DiscountID = discountId,
                        ItemCategoryID = id,
                        ComponentType = type,
                    });
                }
            }

            foreach (var itemCategory in discountItemCategories.Values)
            {
                itemCategory.SoftDelete();
                _dbContext.Attach(itemCategory).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Runs the same sync as the item helpers for integer channel ids, but over all rows of the
        /// discount, since channels have no component type. Example: stored {1, 2} with
        /// orderChannelIds [2, 3] keeps 2, adds 3 and soft-deletes 1.
        /// </summary>
        private async Task upsertOrderChannels(Guid discountId, List<int> orderChannelIds)
        {
            var discountOrderChannels = await _dbContext.DiscountOrderChannels.AsNoTracking()
                .Where(e => e.DiscountID == discountId)
                .ToDictionaryAsync(e => e.OrderChannelID);

            foreach (var orderChannelId in orderChannelIds.Distinct())
            {
                if (discountOrderChannels.ContainsKey(orderChannelId))
                {
                    discountOrderChannels.Remove(orderChannelId);
                }
                else
                {
                    // add new
                    _dbContext.DiscountOrderChannels.Add(
                        new DiscountOrderChannel
                    {
                        DiscountID = discountId,
                        OrderChannelID = orderChannelId,
                    });
                }
            }

            foreach (var orderChannel in discountOrderChannels.Values)
            {
                orderChannel.SoftDelete();
                _dbContext.Attach(orderChannel).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Fulfillment-type version of the same sync, keyed by OrderFulfillmentTypeID over every
        /// row of the discount.
        /// </summary>
        private async Task upsertOrderFulfillments(Guid discountId, List<int> fulfillmentIds)
        {
            var discountFulfillmentTypes = await _dbContext.DiscountOrderFulfillmentTypes.AsNoTracking()
                .Where(e => e.DiscountID == discountId)
                .ToDictionaryAsync(e => e.OrderFulfillmentTypeID);

            foreach (var fulfillmentId in fulfillmentIds.Distinct())
            {
                if (discountFulfillmentTypes.ContainsKey(fulfillmentId))
                {
                    discountFulfillmentTypes.Remove(fulfillmentId);
                }
                else
                {
                    // add new
                    _dbContext.DiscountOrderFulfillmentTypes.Add(
                        new DiscountOrderFulfillmentType
                        {
                            DiscountID = discountId,
                            OrderFulfillmentTypeID = fulfillmentId,
                        });
                }
            }

            foreach (var fulfillmentType in discountFulfillmentTypes.Values)
            {
                fulfillmentType.SoftDelete();
                _dbContext.Attach(fulfillmentType).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Only the first location row found for the discount is read and written. The row is
        /// loaded untracked, so it is attached as Added when new and as Modified otherwise. Setting
        /// Modified marks every column of the existing row as changed, not just IsActive.
        /// </summary>
        private async Task upsertLocationDiscount(Guid discountId, LocationDiscountContract contract)
        {
            var entry = await _dbContext.LocationDiscounts.AsNoTracking().FirstOrDefaultAsync(e => e.DiscountID == discountId);
            bool isNew = false;
            if (entry == null)
            {
                isNew = true;
                entry = new LocationDiscount { DiscountID = discountId };
            }
            entry.IsActive = contract.IsActive;

            if (isNew)
            {
                _dbContext.Attach(entry).State = EntityState.Added;
            }
            else
            {
                _dbContext.Attach(entry).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Soft-deletes every row of one component type for the discount, whatever its item. It
        /// drops the kind not chosen for Buy or Get, and on Update the Default rows. UpdateRange
        /// marks the queried rows Modified so the change is saved.
        /// </summary>
        private void clearDiscountItemWithType(Guid discountId, DiscountComponentType type)
        {
            var discountItems = _dbContext.DiscountItems.Where(e => e.DiscountID == discountId && e.ComponentType == type);
            discountItems.SoftDelete();
            _dbContext.UpdateRange(discountItems);
        }

        /// <summary>
        /// Category counterpart of clearDiscountItemWithType, with the same rules.
        /// </summary>
        private void clearDiscountItemCategoryWithType(Guid discountId, DiscountComponentType type)
        {
            var discountItemCategories = _dbContext.DiscountItemCategories.Where(e => e.DiscountID == discountId && e.ComponentType == type);
            discountItemCategories.SoftDelete();
            _dbContext.UpdateRange(discountItemCategories);
        }

        /// <summary>
        /// Reads the already-loaded DiscountItems navigation in memory, so no query runs here.
        /// </summary>
        private List<Guid> extractItemIdsFromModel(Discount model, DiscountComponentType type)
        {
            return model.DiscountItems.Where(e => e.ComponentType == type).Select(e => e.ItemID).ToList();
        }

        /// <summary>
        /// Reads the loaded DiscountItemCategories navigation, filtered to one component type.
        /// </summary>
        private List<Guid> extractItemCategoryIdsFromModel(Discount model, DiscountComponentType type)
        {
            return model.DiscountItemCategories.Where(e => e.ComponentType == type).Select(e => e.ItemCategoryID).ToList();
        }

        /// <summary>
        /// Throws ModelInvalidException on the first rule that fails. checkGuid is the discount's
        /// own id, so on update a discount does not clash with itself.
        /// </summary>
        private async Task validateContract(DiscountContract input, Guid checkGuid)
        {
            var duplicateName = await _dbContext.Discounts.AnyAsync(e => e.DiscountID != checkGuid && e.Name == input.Name);
            if (duplicateName)
            {
                throw new ModelInvalidException("duplicate name");
            }

            // Code is checked only when it is non-empty, so many discounts may share having no
            // code.
            if (!string.IsNullOrEmpty(input.Code))
            {
                var duplicateCode = await _dbContext.Discounts.AnyAsync(e => e.DiscountID != checkGuid && e.Code == input.Code);
                if (duplicateCode)
                {
                    throw new ModelInvalidException("duplicate code");
                }
            }

            // At least one order channel and at least one fulfillment id are required.
            if (input.OrderChannelIds == null || input.OrderChannelIds.Count == 0)
            {
                throw new ModelInvalidException("must has anyorder channel");
            }

            if (input.FulfillmentIds == null || input.FulfillmentIds.Count == 0)
            {
                throw new ModelInvalidException("must has any fulfillment");
            }
        }
    }
}
