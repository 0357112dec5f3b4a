/*
 * Manages item categories on top of the generic repository base. Categories are created, updated,
 * read and soft-deleted, and each category has a location tax link and a set of modifier-group
 * links. Create and Update write the category, its location link and its modifier links inside one
 * database transaction, so a failure in any step rolls back all of them. Reads fill each contract
 * with an item count, tax settings and modifiers. Helper walks collect a category's ancestors or
 * descendants, and item lookups and counts reuse the descendant walk.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data;

namespace ZaldaTix.Shared.API.Services
{
    public class ItemCategoryService : DataRepositoryBase<ItemCategory>, IItemCategoryService
    {
        /// <summary>
        /// The same context instance is handed to the base repository, so base calls and the direct
        /// queries here share one change tracker and one open transaction.
        /// </summary>
        private DefaultDbContext _dbContext;
        private ILogService _logService;
        private readonly ILocationItemCategoryService _locationItemCategoryService;

        /// <summary>
        /// The base receives the category set, a key getter and a key setter, which its generic
        /// Get, Create and Update calls use.
        /// </summary>
        public ItemCategoryService(DefaultDbContext dbContext, ILogService logService, ILocationItemCategoryService locationItemCategoryService)
            : base(dbContext, e => e.ItemCategories, e => e.ItemCategoryID, (e, id) => e.ItemCategoryID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
            _locationItemCategoryService = locationItemCategoryService;
        }

        public async Task<int> Create(ItemCategoryContract contract)
        {
            // An id that already exists is rejected, so Create never overwrites a stored category.
            if(await GetEntityAsync(contract.ItemCategoryID) != null) throw new InvalidActionException("Expect new Tax without an existing identifier");

            // Guid.Empty is passed where Update passes the category's own id to the duplicate-name
            // check.
            PreUpsertValidation(contract, Guid.Empty);

            var category = new ItemCategory();
            // The new model's id is copied into the contract before mapping, so MapToModel writes
            // that same id back and the modifier links later use it as their category id.
            contract.ItemCategoryID = category.ItemCategoryID;
            contract.MapToModel(category);
            using(var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // The category is saved before the location link is created, so that link's
                    // row has a stored category to point at.
                    await CreateEntityAsync(category);
                    await _dbContext.SaveChangesAsync();
                    var itemLocationItemCategory = new LocationItemCategoryContract
                    {
                        ItemCategoryID = category.ItemCategoryID, 
                        IsTaxInclusive = contract.SaleTax != null ? contract.IsTaxInclude : false, 
                        TaxID = contract.SaleTax?.TaxID
                    };

                    await _locationItemCategoryService.Create(itemLocationItemCategory);
                    // UpdateOptionModifier saves synchronously on the same context, so its writes
                    // join this transaction.
                    UpdateOptionModifier(contract);

                    await transaction.CommitAsync();
                }
                catch (Exception e)
                {
                    await transaction.RollbackAsync();
                    throw e;
                }

            }

            // The result is always 1 on success; failures surface as exceptions.
            return 1;
        }

        /// <summary>
        /// Synchronizes a category's modifier links with contract.Modifiers. Matched links are
        /// updated, new ones are added, and stored links missing from the contract are
        /// soft-deleted. Example: stored links A and B and incoming A and C give A modified, C
        /// added and B soft-deleted. If Modifiers is null, Select throws.
        /// </summary>
        private void UpdateOptionModifier(ItemCategoryContract contract)
        {
            var optionModifiers = contract.Modifiers.Select(mo =>
            {
                // Each incoming modifier is stamped with the category id before conversion, so
                // every link belongs to this category.
                mo.ItemID = contract.ItemCategoryID;
                return LinkedModifierContract.BackToCategory(mo);
            }).ToList();
            var existingOptionModifiers =
                _dbContext.ItemCategoryModifiers.Where(a => a.ItemCategoryID == contract.ItemCategoryID).AsNoTracking().ToList();
            foreach (var optionModifier in optionModifiers)
            {
                var exisingOptionModifier =
                    existingOptionModifiers.FirstOrDefault(om => om.ItemCategoryModifierID == optionModifier.ItemCategoryModifierID);
                var modifierGroup = _dbContext.ModifierGroups.Include(mg => mg.ModifierOptions).AsNoTracking()
                    .FirstOrDefault(mg => mg.ModifierGroupID == optionModifier.ModifierGroupID);
                // An unknown modifier group throws on the spot, before SaveChanges runs, so no
                // part of the batch is written.
                if (modifierGroup == null)
                    throw new HttpResponseException(ErrorType.Validation, "Modifier Group not found.");
                // The selection limits are checked against the group's option count. Example: a
                // group with 3 options is the bound for both limits.
                ModifierService.ValidateMinMaxSelection(optionModifier.MinSelectedOptions,
                    optionModifier.MaxSelectedOptions, modifierGroup.ModifierOptions.Count);
                if (exisingOptionModifier != null)
                {
                    // A matched link is removed from the list, so the links left over after the
                    // loop are the ones the contract no longer contains.
                    existingOptionModifiers.Remove(exisingOptionModifier);
                    optionModifier.MapToModel(exisingOptionModifier);
                    exisingOptionModifier.LastModifiedOn = DateTime.Now;
                    _dbContext.Entry(exisingOptionModifier).State = EntityState.Modified;
                }
                else
                {
                    exisingOptionModifier = new ItemCategoryModifier
                    {
                    };
                    optionModifier.MapToModel(exisingOptionModifier);
                    exisingOptionModifier.LastModifiedOn = DateTime.Now;
                    _dbContext.Entry(exisingOptionModifier).State = EntityState.Added;
                }
            }
            // Leftover links are soft-deleted and marked Modified, not removed from the table.
            existingOptionModifiers.ForEach(a =>
            {
                a.SoftDelete();
                _dbContext.Entry(a).State = EntityState.Modified;
            });
            _dbContext.SaveChanges();
        }
        public Task<int> Delete(Guid id)
        {
            // Delete is DeleteMany with one id, so it returns 0 as well.
            return DeleteMany(new[] { id });
        }

        /// <summary>
        /// Soft-deletes the categories and their location links, detaches items from them, turns
        /// their subcategories into top-level categories and soft-deletes their modifier links, all
        /// in one transaction. Ids with no matching category are skipped. An empty array changes
        /// nothing and still commits.
        /// </summary>
        public async Task<int> DeleteMany(Guid[] ids)
        {
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    var itemCategories = await _dbContext.ItemCategories.Where(i => ids.Contains(i.ItemCategoryID))
                        .ToListAsync();
                    itemCategories.ForEach(i => i.SoftDelete());

                    (await _dbContext.LocationItemCategories.Where(i => ids.Contains(i.ItemCategoryID)).ToListAsync())
                        .ForEach(i => i.SoftDelete());

                    // Only ids of categories actually found are used for the item, child and
                    // modifier updates that follow.
                    var categoryIds = itemCategories.Select(i => i.ItemCategoryID).ToList();
                    (await _dbContext.Items.Where(i => categoryIds.Contains(i.CategoryID ?? Guid.Empty))
                            .ToListAsync())
                        .ForEach(i => i.CategoryID = null);
                    // The first save stores the soft-deletes and item detachments before the child
                    // categories and modifier links are changed.
                    await _dbContext.SaveChangesAsync();

                    (await _dbContext.ItemCategories.Where(i => categoryIds.Contains(i.ParentCategoryID ?? Guid.Empty))
                            .ToListAsync())
                        .ForEach(i => i.ParentCategoryID = null);
                    (await _dbContext.ItemCategoryModifiers.Where(i => categoryIds.Contains(i.ItemCategoryID))
                            .ToListAsync())
                        .ForEach(a => a.SoftDelete());
                    await _dbContext.SaveChangesAsync();

                    await transaction.CommitAsync();

                    return 0;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Runs one item query per category in the subtree. Union drops repeated items, so an item
        /// appears once.
        /// </summary>
        public List<Item> GetItemsInCategoryAndSubCategory(Guid itemCategoryId)
        {
            var categories = LoadSubItemCategoryGroup(itemCategoryId);
            List<Item> resultItems = new List<Item>();
            foreach (var category in categories)
            {
                var items = _dbContext.Items.Where(a => a.CategoryID == category.ItemCategoryID);
                resultItems = resultItems.Union(items).ToList();
            }
            return resultItems;
        }

        /// <summary>
        /// Counts items whose category is the given one or any of its descendants, as found by
        /// LoadSubItemCategoryGroup.
        /// </summary>
        private Task<int> GetNumberItemsInCategoryAndSubCategory(Guid itemCategoryId)
        {
            var categoryGroup = LoadSubItemCategoryGroup(itemCategoryId);
            var categoryIds = categoryGroup.Select(c => c.ItemCategoryID).ToList();
            return _dbContext.Items.Where(i => categoryIds.Contains(i.CategoryID.Value))
                .CountAsync();
        }

        private async Task<ItemCategoryContract> FillCategoryContractDetail(ItemCategoryContract category)
        {
            category.ItemCount = await GetNumberItemsInCategoryAndSubCategory(category.ItemCategoryID);
            // When several location links exist, only the first one returned sets the tax fields.
            // With no link, the tax is cleared and the category is reported as not tax-inclusive.
            var locationItemCategory = _dbContext.LocationItemCategories.FirstOrDefault(a => a.ItemCategoryID == category.ItemCategoryID);
            if (locationItemCategory != null)
            {
                category.SaleTax = locationItemCategory.TaxID.HasValue ? (await _dbContext.Taxes.FindAsync(locationItemCategory.TaxID.Value)).MapToContract<TaxContract>() : null;
                category.IsTaxInclude = locationItemCategory.IsTaxInclusive.GetValueOrDefault();
            }
            else
            {
                category.SaleTax = null;
                category.IsTaxInclude = false;
            }
            // ModifierGroup is included because each linked modifier contract takes the group's
            // name.
            var itemCategoryModifiers = _dbContext.ItemCategoryModifiers.Include(a => a.ModifierGroup).Where(a => a.ItemCategoryID == category.ItemCategoryID).ToList();
            category.Modifiers = itemCategoryModifiers.Select(mo => LinkedModifierContract.MapToLinkedContract(mo, mo.ModifierGroup.Name)).ToList();

            return category;
        }

        public async Task<IList<ItemCategoryContract>> Search(DataRequest<ItemCategory> request)
        {
            var categories = await GetEntitiesAsync<ItemCategoryContract>(request);
            List<ItemCategoryContract> resultList = new List<ItemCategoryContract>();
            // Details are filled one category at a time, and each call runs several queries.
            foreach (var category in categories)
            {
                ItemCategoryContract contract = await FillCategoryContractDetail(category);
                resultList.Add(contract);
            }
            return resultList;
        }

        public async Task<int> SearchCount(DataRequest<ItemCategory> request)
        {
            return await GetEntitiesCountAsync(request);
        }

        public async Task<ItemCategoryContract> Get(Guid id)
        {
            var model = await GetEntityAsync(id);
            if (model == null)
                throw new HttpResponseException(ErrorType.Validation, "Category not found.");
            var contract = model.MapToContract<ItemCategoryContract>();
            contract = await FillCategoryContractDetail(contract);
            return contract;
        }

        private void PreUpsertValidation(ItemCategoryContract contract, Guid id)
        {
            InputValidationUtils.ValidateStringDuplications(
                         _dbContext.ItemCategories.Select(v => new Tuple<Guid, string>(v.ItemCategoryID, v.Name)),
                         id, contract.Name, "modifier.error.duplicate");
        }

        public async Task<int> Update(Guid id, ItemCategoryContract contract)
        {
            // Passing the category's own id lets it keep its current name, where Create passes
            // Guid.Empty.
            PreUpsertValidation(contract, id);
            // Guid.Empty is treated as not found without querying.
            var itemCategory = id != Guid.Empty ? await GetEntityAsync(id) : null;
            if (itemCategory == null)
                throw new HttpResponseException(ErrorType.Validation, "Category not found.");
            contract.MapToModel(itemCategory);
            // Re-applied after mapping so the route id wins over any id in the contract body, for
            // the category and for its modifier links.
            itemCategory.ItemCategoryID = contract.ItemCategoryID = id;

            var transaction = await _dbContext.Database.BeginTransactionAsync();

            try
            {
                await UpdateEntityAsync(itemCategory);
                await _locationItemCategoryService.Update(id, new LocationItemCategoryContract { IsTaxInclusive = contract.IsTaxInclude, TaxID = contract.SaleTax?.TaxID});
                UpdateOptionModifier(contract);
                await transaction.CommitAsync();
            }
            catch (Exception e)
            {
                await transaction.RollbackAsync();
                // Any failure is rolled back and rethrown as a validation error carrying only the
                // original message.
                throw new HttpResponseException(ErrorType.Validation, e.Message);
            }
            finally
            {
                // The transaction is disposed here because it is not created in a using block.
                if (transaction != null) await transaction.DisposeAsync();
            }

            return 1;
        }

        /// <summary>
        /// Returns the category followed by its parent, grandparent and so on up to the root. The
        /// walk ends only at a category with no parent, and FirstAsync throws if a parent id
        /// matches no row. An unknown id gives an empty list.
        /// </summary>
        public async Task<List<ItemCategory>> LoadParentItemCategoryGroup(Guid id)
        {
            ItemCategory defaultCategory = _dbContext.ItemCategories.Include(a => a.ParentCategory)
                .FirstOrDefault(a => a.ItemCategoryID == id);

            if (defaultCategory == null)
                return new List<ItemCategory>();

            var categoryGroup = new List<ItemCategory>() { defaultCategory };
            var currentCategory = defaultCategory;
            while (currentCategory.ParentCategoryID != null)
            {
                var category = await _dbContext.ItemCategories.FirstAsync(c => c.ItemCategoryID == currentCategory.ParentCategoryID);

                currentCategory = category;
                categoryGroup.Add(currentCategory);
            }

            return categoryGroup;
        }

        public async Task<List<ItemCategory>> LoadCategoryAndRelatedCategory(Guid id)
        {
            var parentCategories = await LoadParentItemCategoryGroup(id);
            // The requested category comes back from both walks, and Union removes repeats by
            // equality.
            var childCategories = LoadSubItemCategoryGroup(id);

            return parentCategories.Union(childCategories).ToList();
        }

        /// <summary>
        /// Depth-first walk that runs one query per category. Example: root R with children A and
        /// B, where A has child C, gives R, A, C, B. An unknown id gives an empty list.
        /// </summary>
        public List<ItemCategory> LoadSubItemCategoryGroup(Guid id)
        {
            ItemCategory defaultCategory = _dbContext.ItemCategories.Include(a => a.ItemSubCategories)
                .FirstOrDefault(a => a.ItemCategoryID == id);

            if (defaultCategory == null)
                return new List<ItemCategory>();

            var categories = new List<ItemCategory>() { defaultCategory };	
            foreach (var subCategory in defaultCategory.ItemSubCategories)
            {
                categories = categories.Union(LoadSubItemCategoryGroup(subCategory.ItemCategoryID)).ToList();
            }

            return categories;
        }

        public async Task<IList<ItemCategoryContract>> GetItemCategoryAndSubCategory(DataRequest<ItemCategory> request, Guid parentCategoryID)
        {
            var loadedCategories = LoadSubItemCategoryGroup(parentCategoryID);
            // Filtering happens in memory over the loaded subtree. Only request.Where is applied,
            // and it runs as LINQ-to-objects.
            var query = loadedCategories.AsQueryable();

            if (request.Where != null)
                query = query.Where(request.Where);

            var resultList = new List<ItemCategoryContract>();
            foreach (var category in query)
            {
                var contract = await FillCategoryContractDetail(category.MapToContract<ItemCategoryContract>());
                resultList.Add(contract);
            }
            return resultList;
        }
        public async Task<List<ItemCategoryLiteContract>> All()
        {
            // Loads every category with its location links in one query. Tax fields come from the
            // first link, and categories without links keep the mapped contract's values.
            var models =  await _dbContext.ItemCategories.Include(i => i.LocationItemCategories).ToListAsync();
            return models.Select(c => 
            {
                var model = c.MapToContract<ItemCategoryLiteContract>();
                if (c.LocationItemCategories != null && c.LocationItemCategories.Count > 0)
                {
                    model.TaxID = c.LocationItemCategories.ElementAt(0).TaxID;
                    model.IsTaxInclusive = c.LocationItemCategories.ElementAt(0).IsTaxInclusive.GetValueOrDefault();
                }
                return model;
            }).ToList();
        }

    }
}
