/*
 * Manages combo items: Item rows whose CompositeItemType is Combo, together with their choice
 * groups, the items offered in each choice, the variant options picked for those items, and the
 * location rows that carry price and availability. Create and Update follow the same pipeline.
 * ValidateAndNormalizeContract checks and fills the contract, the contract is mapped onto an Item,
 * and SetItemProperty forces the combo fields. NormalizeCombo then flattens the choice tree into
 * three lists, and UpdateCombo, UpdateComboItem and UpdateComboItemVariantOption diff those lists
 * against the stored rows. EF entry states are set by hand on untracked entities, so a single save
 * inside an explicit transaction writes everything, and the result is re-read through GetById.
 * Removal goes through SetDelete, which soft-deletes rows and saves them as modified instead of
 * removing them.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Extensions;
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

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// The base repository receives the Items set, a key selector and a key setter for Item.
    /// IComboService is served by the methods below.
    /// </summary>
    public class ComboService : DataRepositoryBase<Item>, IComboService
    {
        /// <summary>
        /// This is the same context handed to the base. Every query, entry-state change and
        /// transaction below runs on it.
        /// </summary>
        DefaultDbContext _dbContext;

        /// <summary>
        /// These messages are passed to 400 validation exceptions. Some are message keys and others
        /// are plain sentences, and they are passed through as they stand.
        /// </summary>
        private string priceError = "product.error.price";
        private string defaultVariantOptionError = "Allow only 1 default option per group.";
        private string variantOptionNotFoundError = "Variant option not found.";
        private string variantOptionSelectedError = "Requires 1 option per variant group.";
        private string quantityError = "comboChoices.Quantity";
        private string locationError = "product.location.error";
        private string itemChoiceError = "comboChoices.ComboChoiceItem.Count";
        private string duplicateNameError = "product.error.duplicate.name";
        private string duplicateSKUError = "product.error.duplicate.sku";
        /// <summary>
        /// Used only by SetItemProperty to resize an uploaded combo image.
        /// </summary>
        private IImageProcessor imageProcessor;

        /// <summary>
        /// The lambdas give the base the Items set, read ItemID as the key, and let it assign a new
        /// ID.
        /// </summary>
        public ComboService(DefaultDbContext dbContext, IImageProcessor imageProcessor) : base(dbContext, e => e.Items, e => e.ItemID, (e, id) => e.ItemID = id)
        {
            _dbContext = dbContext;
            this.imageProcessor = imageProcessor;
        }

        /// <summary>
        /// Find matches on primary key against any item, not only combos, so reusing the ID of an
        /// existing product is rejected with 400 before any validation runs.
        /// </summary>
        public async Task<ComboContract> Create(ComboContract contract)
        {
            if (_dbContext.Items.Find(contract.ItemID) != null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Item is exist.", null, 400);
            }
            // Validation runs before mapping, so null choice and location lists are already empty
            // lists and the price and location checks have passed.
            ValidateAndNormalizeContract(contract);

            var item = contract.MapToModel<Item>();
            // The choices are staged by UpdateCombo below; the mapped copies must not be added
            // with the item.
            item.ComboChoices = null;
            // Forces the combo type and flags, and clears units and variant collections so that
            // Add below inserts none of them.
            await SetItemProperty(item);

            var combos = new List<ComboChoice>();
            var comboItems = new List<ComboChoiceItem>();
            var comboItemsVariant = new List<ComboChoiceItemVariantOption>();
            // The new item's ID is stamped onto every mapped choice, and each choice item gets its
            // parent choice's ID, so the flat lists keep their links.
            NormalizeCombo(item.ItemID, contract.ComboChoices, combos, comboItems, comboItemsVariant);

            // The add and the save share one transaction; any exception rolls back before it is
            // rethrown.
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    _dbContext.Items.Add(item);
                    // Passing empty "old" lists makes every staged entity Added and leaves nothing
                    // for SetDelete to mark.
                    UpdateCombo(combos, new List<ComboChoice>());
                    UpdateComboItem(comboItems, new List<ComboChoiceItem>());
                    UpdateComboItemVariantOption(comboItemsVariant, new List<ComboChoiceItemVariantOption>());
                    // A single save writes the item, its choices, choice items, variant options
                    // and all their location rows.
                    await _dbContext.SaveChangesAsync();
                    await transaction.CommitAsync();
                }
                catch (Exception e)
                {
                    await transaction.RollbackAsync();
                    throw e;
                }
            }
            // The combo is re-read untracked with its full tree, so the caller gets stored state
            // rather than the mapped input.
            return await GetById(item.ItemID);
        }

        /// <summary>
        /// Each ID is deleted and saved on its own. A missing or non-combo ID throws
        /// NotFoundException and stops the loop, while IDs already processed stay deleted.
        /// </summary>
        public async Task Delete(Guid[] ids)
        {
            foreach (var id in ids)
            {
                await DeleteById(id);
            }
        }

        /// <summary>
        /// Loads the whole combo tree in one query so every descendant can be soft-deleted with the
        /// item.
        /// </summary>
        public async Task DeleteById(Guid id)
        {
            var item = await _dbContext.Items
                .Include(a => a.LocationItems)
                .Include(a => a.ComboChoices).ThenInclude(a => a.ComboChoiceItems).ThenInclude(a => a.LocationComboChoiceItems)
                .Include(a => a.ComboChoices).ThenInclude(a => a.ComboChoiceItems).ThenInclude(a => a.ComboChoiceItemVariantOptions).ThenInclude(a => a.LocationComboChoiceItemVariantOptions)
                .Where(a => a.CompositeItemType == CompositeItemType.Combo && a.ItemID == id).FirstOrDefaultAsync();
            // Non-combo items are filtered out by the query, so they land here too.
            if (item == null)
            {
                throw new NotFoundException("Combo not found.");
            }

            // Gathers the item, its location rows, choices, choice items with their location rows,
            // and variant options with their location rows. All are marked together and saved in
            // one call, without an explicit transaction.
            var allEntities = new List<ISoftDeleteEntity>();
            allEntities.Add(item);
            allEntities.AddRange(item.LocationItems);
            allEntities.AddRange(item.ComboChoices);
            allEntities.AddRange(item.ComboChoices.SelectMany(a => a.ComboChoiceItems));
            allEntities.AddRange(item.ComboChoices.SelectMany(a => a.ComboChoiceItems).SelectMany(a => a.LocationComboChoiceItems));
            allEntities.AddRange(item.ComboChoices.SelectMany(a => a.ComboChoiceItems).SelectMany(a => a.ComboChoiceItemVariantOptions));
            allEntities.AddRange(item.ComboChoices.SelectMany(a => a.ComboChoiceItems).SelectMany(a => a.ComboChoiceItemVariantOptions).SelectMany(c => c.LocationComboChoiceItemVariantOptions));

            SetDelete(allEntities);
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Loads only location rows (with tax) and order channels, not choices. The full choice
        /// tree comes from GetById.
        /// </summary>
        public async Task<List<ComboContract>> Get()
        {
            return (await _dbContext.Items
                .Include(a => a.LocationItems).ThenInclude(a => a.Tax)
                .Include(i => i.ItemOrderChannels)
                .Where(a => a.CompositeItemType == CompositeItemType.Combo).AsNoTracking().ToListAsync())
                .MapToContracts<ComboContract>().ToList();
        }

        /// <summary>
        /// Uses three include paths so choice items arrive with their location rows, variant
        /// options, the options' location rows and the VariantOption records themselves.
        /// </summary>
        public async Task<ComboContract> GetById(Guid id)
        {
            return (await _dbContext.Items
                .Include(a => a.LocationItems)
                .Include(a => a.MenuItems)
                .Include(a => a.ItemOrderChannels)
                .Include(a => a.ComboChoices).ThenInclude(a => a.ComboChoiceItems).ThenInclude(a => a.LocationComboChoiceItems)
                .Include(a => a.ComboChoices).ThenInclude(a => a.ComboChoiceItems).ThenInclude(a => a.ComboChoiceItemVariantOptions).ThenInclude(a => a.LocationComboChoiceItemVariantOptions)
                .Include(a => a.ComboChoices).ThenInclude(a => a.ComboChoiceItems).ThenInclude(a => a.ComboChoiceItemVariantOptions).ThenInclude(a => a.VariantOption)
                .Where(a => a.CompositeItemType == CompositeItemType.Combo && a.ItemID == id).AsNoTracking().FirstOrDefaultAsync())
                .MapToContract<ComboContract>();
        }

        /// <summary>
        /// The existing combo is read untracked with only its location rows, so it can later be
        /// attached with an explicit Modified state.
        /// </summary>
        public async Task<ComboContract> Update(Guid id, ComboContract contract)
        {
            // Only combos can be updated here; another item is not turned into a combo.
            var existing = await _dbContext.Items.Include(i => i.LocationItems).AsNoTracking().Where(i => i.ItemID == id && i.CompositeItemType == CompositeItemType.Combo).FirstOrDefaultAsync();

            if (existing == null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Combo not found.", null, 400);
            }


            // Whether a stored location row exists decides, further down, whether its ID is reused
            // and whether it is saved as Modified or Added.
            bool hasLocationItem = false;
            if (existing.LocationItems.Count > 0)
            {
                hasLocationItem = true;
            }

            // The route ID overrides any ID in the body before validation, so the duplicate name
            // and SKU checks receive the combo's own ID.
            contract.ItemID = id;
            ValidateAndNormalizeContract(contract);
            // Only the first location row is kept. Validation has already required at least one,
            // so index 0 is present.
            contract.LocationItems = contract.LocationItems.Take(1).ToList();
            // Reusing the stored ID makes the save update that row in place. For example, stored
            // row X gives the contract row ID X, and it is marked Modified further down.
            contract.LocationItems[0].LocationItemID = hasLocationItem ? existing.LocationItems.ElementAt(0).LocationItemID : Guid.NewGuid();
            contract.LocationItems[0].ItemID = id;

            contract.MapToModel(existing);
            await SetItemProperty(existing);

            // Menu items, the location row and order channels are held in locals and cleared from
            // the item. Each is then written only through its own step inside the transaction.
            var menuItems = existing.MenuItems;
            existing.MenuItems = null;
            var locationItem = existing.LocationItems.ElementAt(0);
            locationItem.ItemID = id;
            existing.LocationItems = null;
            var itemOrderChannels = existing.ItemOrderChannels;
            existing.ItemOrderChannels = null;

            var combos = new List<ComboChoice>();
            var comboItems = new List<ComboChoiceItem>();
            var comboItemsVariant = new List<ComboChoiceItemVariantOption>();
            // Flattens the requested choices under the combo ID, ready to diff against the stored
            // tree.
            NormalizeCombo(id, contract.ComboChoices, combos, comboItems, comboItemsVariant);

            // The stored tree is loaded untracked. The Update* helpers remove matched entries from
            // these lists, and whatever remains gets soft-deleted.
            var oldCombos = _dbContext.ComboChoices
                .Include(a => a.ComboChoiceItems).ThenInclude(a => a.LocationComboChoiceItems)
                .Include(a => a.ComboChoiceItems).ThenInclude(a => a.ComboChoiceItemVariantOptions).ThenInclude(a => a.LocationComboChoiceItemVariantOptions)
                .Where(a => a.ItemID == id).AsNoTracking().ToList();
            var oldComboItems = oldCombos.SelectMany(a => a.ComboChoiceItems).ToList();
            var oldComboItemsVariant = oldComboItems.SelectMany(a => a.ComboChoiceItemVariantOptions).ToList();

            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // The location row's state follows the flag taken from the stored combo.
                    if (hasLocationItem)
                    {
                        _dbContext.Entry(locationItem).State = EntityState.Modified;
                    }
                    else
                    {
                        _dbContext.Entry(locationItem).State = EntityState.Added;
                    }

                    _dbContext.Entry(existing).State = EntityState.Modified;
                    // Menu items and order channels are diffed by their own keys, not by row IDs.
                    UpdateMenuItems(id, menuItems);
                    UpdateItemOrderchannels(id, itemOrderChannels);
                    UpdateCombo(combos, oldCombos);
                    UpdateComboItem(comboItems, oldComboItems);
                    UpdateComboItemVariantOption(comboItemsVariant, oldComboItemsVariant);

                    // A single synchronous save writes every state set above; a failure rolls back
                    // the transaction and rethrows.
                    _dbContext.SaveChanges();
                    await transaction.CommitAsync();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw e;
                }
            }
            return await GetById(id);
        }

        /// <summary>
        /// SoftDelete changes the entity, and setting Modified attaches it if untracked so the
        /// whole row is written as an update. Already-deleted entities are marked again.
        /// </summary>
        private void SetDelete(IEnumerable<ISoftDeleteEntity> entities)
        {
            foreach (var e in entities)
            {
                e.SoftDelete();
                _dbContext.Entry(e).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Checks run in this order: null lists become empty, then duplicate name, duplicate SKU
        /// when set, item count per choice type, quantity, location and price, availability, and
        /// variant options. The first failure throws a 400.
        /// </summary>
        private void ValidateAndNormalizeContract(ComboContract contract)
        {
            contract.LocationItems = (contract.LocationItems ?? new List<LocationItemContract>());
            contract.ComboChoices = (contract.ComboChoices ?? new List<ComboChoiceContract>());

            // The name check covers every item of any type, read untracked, and receives the
            // contract's ID.
            InputValidationUtils.ValidateStringDuplications(_dbContext.Items.Select(i => new Tuple<Guid, String>(i.ItemID, i.Name)).AsNoTracking(),
                contract.ItemID, contract.Name, duplicateNameError);

            // The SKU check runs only for a non-empty SKU, and it loads all items that have a SKU
            // into memory first.
            if (contract.SKU.NullIfEmpty() != null)
                InputValidationUtils.ValidateStringDuplications(_dbContext.Items.Where(a => a.SKU != null).AsNoTracking().ToList().Select(i => new Tuple<Guid, String>(i.ItemID, i.SKU ?? "")),
                    contract.ItemID, contract.SKU, duplicateSKUError);

            // OneItemPerChoice needs exactly one item, and MultipleItemsPerChoice needs at least
            // two. For example, a MultipleItemsPerChoice choice with one item fails. Other choice
            // types are not counted.
            contract.ComboChoices.ForEach(c =>
            {
                if (c.Type == ComboChoiceType.OneItemPerChoice && c.ComboChoiceItems.Count != 1)
                {
                    throw new HttpResponseException(ErrorType.Validation, itemChoiceError, null, 400);
                }
                if (c.Type == ComboChoiceType.MultipleItemsPerChoice && c.ComboChoiceItems.Count < 2)
                {
                    throw new HttpResponseException(ErrorType.Validation, itemChoiceError, null, 400);
                }
            });

            // Every choice must ask for a quantity of at least 1, so 0 or a negative value rejects
            // the whole contract.
            if (contract.ComboChoices.Any(a => a.Quantity < 1))
            {
                throw new HttpResponseException(ErrorType.Validation, quantityError, null, 400);
            }

            // At least one location row is required, and only the first row's price is checked.
            // For example, 0.00 fails and 0.01 passes.
            if (contract.LocationItems.Count == 0)
            {
                throw new HttpResponseException(ErrorType.Validation, locationError, null, 400);
            }
            else if (contract.LocationItems.ElementAt(0).Price < 0.01m)
            {
                throw new HttpResponseException(ErrorType.Validation, priceError, null, 400);
            }

            // An inactive combo is always saved as not available for selection at its location,
            // whatever the request sent.
            if (!contract.IsActive)
            {
                contract.LocationItems.ElementAt(0).IsAvailableForSelection = false;
            }

            // For each offered item, one query loads that item's variant groups and their options.
            foreach (var combo in contract.ComboChoices)
            {
                foreach (var item in combo.ComboChoiceItems)
                {
                    item.ComboChoiceItemVariantOptions = (item.ComboChoiceItemVariantOptions ?? new List<ComboChoiceItemVariantOptionContract>());

                    var itemOptions = _dbContext.Items
                            .Include(a => a.ItemVariantGroups).ThenInclude(a => a.ItemVariantGroupOptions).ThenInclude(a => a.VariantOption)
                            .AsNoTracking().FirstOrDefault(a => a.ItemID == item.ItemID).ItemVariantGroups.SelectMany(a => a.ItemVariantGroupOptions.Select(c => c.VariantOption));

                    // Each requested option must belong to one of the item's groups. ToList at the
                    // end forces the lambda to run, so an unknown option throws here. The
                    // requested options are then grouped by variant group.
                    var options = item.ComboChoiceItemVariantOptions.Select(a =>
                    {
                        var option = itemOptions.FirstOrDefault(op => op.VariantOptionID == a.VariantOptionID);
                        if (option == null)
                        {
                            throw new HttpResponseException(ErrorType.Validation, variantOptionNotFoundError, null, 400);
                        }
                        return new { variantOptionID = a.VariantOptionID, isDefaultOption = a.IsDefaultOption, variantGroupID = option.VariantGroupID };
                    }).GroupBy(a => a.variantGroupID).ToList();

                    var optionGroups = itemOptions.GroupBy(a => a.VariantGroupID).ToList();

                    // Unless the choice is MultipleItemsPerChoice, the number of groups the
                    // request touches must equal the number of groups the item has. For example,
                    // an item with Size and Milk groups and options picked only for Size gives 1
                    // against 2, which is rejected. An item with no groups passes at 0 against 0.
                    if (options.Count != optionGroups.Count && combo.Type != ComboChoiceType.MultipleItemsPerChoice)
                    {
                        throw new HttpResponseException(ErrorType.Validation, variantOptionSelectedError, null, 400);
                    }

                    // Allows at most one default per group. Two defaults in the same group are
                    // rejected, while one default in each of two groups passes.
                    if (options.ToList().Any(a => a.Count(b => b.isDefaultOption) > 1))
                    {
                        throw new HttpResponseException(ErrorType.Validation, defaultVariantOptionError, null, 400);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each choice contract to a model and collects the choices, their items and those
        /// items' variant options into the three output lists, stamping parent IDs on the way.
        /// AddRange enumerates each Select at once, so the checks and edits inside run during this
        /// call.
        /// </summary>
        private void NormalizeCombo(Guid itemId, List<ComboChoiceContract> comboContracts, List<ComboChoice> combos, List<ComboChoiceItem> comboItems, List<ComboChoiceItemVariantOption> comboItemsVariant)
        {
            foreach (var contract in comboContracts)
            {
                var combo = contract.MapToModel<ComboChoice>();
                combo.ItemID = itemId;

                combos.Add(combo);
                comboItems.AddRange(combo.ComboChoiceItems.Select(a =>
                {
                    // Each choice item is given at least one location row, so later steps can rely
                    // on index 0.
                    a.LocationComboChoiceItems = a.LocationComboChoiceItems ?? new List<LocationComboChoiceItem>();
                    if (a.LocationComboChoiceItems.Count == 0)
                    {
                        a.LocationComboChoiceItems.Add(new LocationComboChoiceItem());
                    }
                    // Only the first location row's price add is checked; a negative value throws.
                    if (a.LocationComboChoiceItems.First().PriceAdd < 0)
                    {
                        throw new HttpResponseException(ErrorType.Validation, priceError, null, 400);
                    }
                    a.ComboChoiceID = combo.ComboChoiceID;
                    return a;
                }));
            }
            // The variant options are flattened only after every choice item has been collected.
            foreach (var comboItem in comboItems)
            {
                comboItemsVariant.AddRange(comboItem.ComboChoiceItemVariantOptions.Select(a =>
                {
                    a.LocationComboChoiceItemVariantOptions = a.LocationComboChoiceItemVariantOptions ?? new List<LocationComboChoiceItemVariantOption>();
                    if (a.LocationComboChoiceItemVariantOptions.Count == 0)
                    {
                        a.LocationComboChoiceItemVariantOptions.Add(new LocationComboChoiceItemVariantOption());
                    }
                    // Runs before the default override below, so a negative price add on a default
                    // option still throws.
                    if (a.LocationComboChoiceItemVariantOptions.First().PriceAdd < 0)
                    {
                        throw new HttpResponseException(ErrorType.Validation, priceError, null, 400);
                    }
                    // A default option never adds to the price. For example, a default sent with a
                    // price add of 1.50 is stored with 0.
                    if (a.IsDefaultOption)
                    {
                        a.LocationComboChoiceItemVariantOptions.ElementAt(0).PriceAdd = 0;
                    }
                    a.ComboChoiceItemID = comboItem.ComboChoiceItemID;
                    return a;
                }));
            }
        }

        /// <summary>
        /// Stored links are keyed by OrderChannelID, and IgnoreQueryFilters includes rows any
        /// global filter would hide, so a soft-deleted link is restored rather than duplicated.
        /// ToDictionary throws if two stored rows share an OrderChannelID.
        /// </summary>
        private void UpdateItemOrderchannels(Guid id, ICollection<ItemOrderChannel> updateItemOrderChannels)
        {
            var existingItemOrderChannels = _dbContext.ItemOrderChannels
              .Where(e => e.ItemID == id)
              .IgnoreQueryFilters().AsNoTracking().ToDictionary(e => e.OrderChannelID);

            foreach (var updateItemOrderChannel in updateItemOrderChannels)
            {
                // A matched channel is removed from the dictionary so it survives; it is written
                // only if it had to be restored.
                if (existingItemOrderChannels.ContainsKey(updateItemOrderChannel.OrderChannelID))
                {
                    var existingItemOrderChannel = existingItemOrderChannels[updateItemOrderChannel.OrderChannelID];
                    if (existingItemOrderChannel.HasBeenDeleted())
                    {
                        existingItemOrderChannel.UndoSoftDelete();
                        _dbContext.Entry(existingItemOrderChannel).State = EntityState.Modified;
                    }
                    existingItemOrderChannels.Remove(updateItemOrderChannel.OrderChannelID);
                }
                else
                {
                    updateItemOrderChannel.ItemID = id;
                    _dbContext.Entry(updateItemOrderChannel).State = EntityState.Added;
                }
            }
            // Stored channels left unmatched by the request are soft-deleted.
            SetDelete(existingItemOrderChannels.Values);
        }

        /// <summary>
        /// Works the same way keyed by MenuID, but without IgnoreQueryFilters. Matched menu links
        /// are left untouched, new ones are added, and the rest are soft-deleted.
        /// </summary>
        private void UpdateMenuItems(Guid id, ICollection<MenuItem> updateMenuItems)
        {
            var oldMenuItems = _dbContext.MenuItems.Where(m => m.ItemID == id).AsNoTracking().ToDictionary(m => m.MenuID);

            foreach (var updateMenuItem in updateMenuItems)
            {
                if (oldMenuItems.ContainsKey(updateMenuItem.MenuID))
                {
                    oldMenuItems.Remove(updateMenuItem.MenuID);
                }
                else
                {
                    updateMenuItem.ItemID = id;
                    _dbContext.Entry(updateMenuItem).State = EntityState.Added;
                }
            }
            SetDelete(oldMenuItems.Values);
        }

        /// <summary>
        /// Matches requested choices to stored ones by ComboChoiceID and removes each match from
        /// the old list. For example, stored A and B with requested A and C leaves A Modified, C
        /// Added and B soft-deleted. The caller's old list is changed by this.
        /// </summary>
        private void UpdateCombo(List<ComboChoice> update, List<ComboChoice> old)
        {
            foreach (var combo in update)
            {
                var existCombo = old.FirstOrDefault(a => a.ComboChoiceID == combo.ComboChoiceID);
                if (existCombo != null)
                {
                    old.Remove(existCombo);
                    // The timestamp uses local time and is set only on updated rows.
                    combo.LastModifiedOn = DateTime.Now;

                    _dbContext.Entry(combo).State = EntityState.Modified;
                }
                else
                {

                    _dbContext.Entry(combo).State = EntityState.Added;
                }
            }
            SetDelete(old);
        }

        /// <summary>
        /// Uses the same match-and-remove diff for choice items, and also handles each item's
        /// single location row.
        /// </summary>
        private void UpdateComboItem(List<ComboChoiceItem> update, List<ComboChoiceItem> old)
        {
            foreach (var comboItem in update)
            {
                var existComboItem = old.FirstOrDefault(a => a.ComboChoiceItemID == comboItem.ComboChoiceItemID);
                if (existComboItem != null)
                {
                    old.Remove(existComboItem);
                    comboItem.LastModifiedOn = DateTime.Now;
                    var locationCombo = comboItem.LocationComboChoiceItems.ElementAtOrDefault(0) ?? new LocationComboChoiceItem();

                    // Taking the stored location row's ID makes the save update it in place. When
                    // none was stored, the row is linked to the item and added.
                    if (existComboItem.LocationComboChoiceItems.Count > 0)
                    {
                        locationCombo.LocationComboChoiceItemID = existComboItem.LocationComboChoiceItems.ElementAt(0).LocationComboChoiceItemID;
                        _dbContext.Entry(locationCombo).State = EntityState.Modified;
                    }
                    else
                    {
                        locationCombo.ComboChoiceItemID = comboItem.ComboChoiceItemID;
                        _dbContext.Entry(locationCombo).State = EntityState.Added;
                    }

                    _dbContext.Entry(comboItem).State = EntityState.Modified;
                }
                else
                {
                    // A new choice item always goes in with exactly one location row, created here
                    // if none came with it.
                    var locationCombo = comboItem.LocationComboChoiceItems.ElementAtOrDefault(0);
                    if (locationCombo == null)
                    {
                        locationCombo = new LocationComboChoiceItem();
                        comboItem.LocationComboChoiceItems = new List<LocationComboChoiceItem> { locationCombo };
                    }
                    _dbContext.Entry(locationCombo).State = EntityState.Added;
                    _dbContext.Entry(comboItem).State = EntityState.Added;
                }
            }
            // Leftover stored items are soft-deleted, and so are the location rows loaded with
            // them.
            SetDelete(old);
            SetDelete(old.SelectMany(a => a.LocationComboChoiceItems));
        }

        /// <summary>
        /// Applies the choice-item pattern to variant options: match by ID, reuse or add the single
        /// location row, and soft-delete unmatched options together with their location rows.
        /// </summary>
        private void UpdateComboItemVariantOption(List<ComboChoiceItemVariantOption> update, List<ComboChoiceItemVariantOption> old)
        {
            foreach (var comboItemVariant in update)
            {
                var existComboItemVariant = old.FirstOrDefault(a => a.ComboChoiceItemVariantOptionID == comboItemVariant.ComboChoiceItemVariantOptionID);
                if (existComboItemVariant != null)
                {
                    old.Remove(existComboItemVariant);
                    comboItemVariant.LastModifiedOn = DateTime.Now;
                    var locationCombo = comboItemVariant.LocationComboChoiceItemVariantOptions.ElementAtOrDefault(0) ?? new LocationComboChoiceItemVariantOption();

                    if (existComboItemVariant.LocationComboChoiceItemVariantOptions.Count > 0)
                    {
                        locationCombo.LocationComboChoiceItemVariantOptionID = existComboItemVariant.LocationComboChoiceItemVariantOptions.ElementAt(0).LocationComboChoiceItemVariantOptionID;
                        _dbContext.Entry(locationCombo).State = EntityState.Modified;
                    }
                    else
                    {
                        locationCombo.ComboChoiceItemVariantOptionID = comboItemVariant.ComboChoiceItemVariantOptionID;
                        _dbContext.Entry(locationCombo).State = EntityState.Added;
                    }

                    _dbContext.Entry(comboItemVariant).State = EntityState.Modified;
                }
                else
                {
                    var locationCombo = comboItemVariant.LocationComboChoiceItemVariantOptions.ElementAtOrDefault(0);
                    if (locationCombo == null)
                    {
                        locationCombo = new LocationComboChoiceItemVariantOption();
                        comboItemVariant.LocationComboChoiceItemVariantOptions = new List<LocationComboChoiceItemVariantOption> { locationCombo };
                    }
                    _dbContext.Entry(locationCombo).State = EntityState.Added;
                    _dbContext.Entry(comboItemVariant).State = EntityState.Added;
                }
            }
            SetDelete(old);
            SetDelete(old.SelectMany(a => a.LocationComboChoiceItemVariantOptions));
        }

        /// <summary>
        /// Forces an item into combo shape: sellable, of Combo type and not a variant. A null or
        /// empty image is stored as null, and any other image goes through the resizer with 250.
        /// The SKU is passed through NullIfEmpty. Units, variant groups and variations are cleared
        /// so they are not written with the combo.
        /// </summary>
        private async Task SetItemProperty(Item existing)
        {
            existing.IsSellable = true;
            existing.CompositeItemType = Data.Models.Enums.CompositeItemType.Combo;
            existing.IsItemVariant = false;
            existing.Image = (existing.Image == null || existing.Image.Length == 0) ? null : await imageProcessor.Resize(existing.Image, 250);
            existing.SKU = existing.SKU.NullIfEmpty();
            existing.ItemUnits = null;
            existing.ItemVariantGroups = null;
            existing.ItemVariations = null;
        }
    }
}
