/*
 * Manages variant groups, their options and the modifier links attached to each option through
 * Entity Framework. It reads groups as POS or contract shapes, creates and updates them inside a
 * database transaction, and soft-deletes them. Create and Update both validate first, then write
 * the group, then its options, and then pass the link contracts gathered while mapping options to
 * UpdateOptionModifier. They save between steps so each step sees the rows written by the one
 * before, and both finish by reloading the group through GetById. Every method works on the same
 * DbContext, so tracked entities and pending changes carry across calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Shared.API.Services
{
    public class VariantService : DataRepositoryBase<VariantGroup>, IVariantService
    {
        private DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        /// <summary>
        /// The base class receives the VariantGroups set selector and a getter and setter for
        /// VariantGroupID; CreateEntityAsync in Create relies on them. The same context is kept in
        /// _dbContext for the direct queries below.
        /// </summary>
        public VariantService(DefaultDbContext dbContext, ILogService logService) : base(dbContext, e => e.VariantGroups,
            e => e.VariantGroupID, (e, id) => { e.VariantGroupID = id; })
        {
            _dbContext = dbContext;
            _logService = logService;
        }

        public async Task<List<POSVariantGroup>> GetPOSVariantGroups()
        {
            // Loads every group with its options untracked. The name falls back to Name when
            // DisplayName is null, every option is reported with IsAvailable true, and options
            // keep their loaded order rather than being sorted.
            var variantGroups = await _dbContext.VariantGroups.Include(v => v.VariantOptions).AsNoTracking()
                .ToListAsync();
            return variantGroups.Select(i => new POSVariantGroup
            {
                VariantGroupId = i.VariantGroupID,
                Name = i.DisplayName ?? i.Name,
                CreatedOn = i.CreatedOn,
                VariantOptions = i.VariantOptions.Select(o => new POSVariantOption
                {
                    Name = o.Name,
                    IsAvailable = true,
                    VariantOptionId = o.VariantOptionID,
                    VariantGroupId = i.VariantGroupID,
                    SortNumber = o.SortNumber
                }).ToList()
            }).ToList();
        }

        public Task<List<VariantGroupContract>> GetMany()
        {
            // The projection to VariantGroupContract is applied to the query itself, so the
            // mapping runs over the included options and linked items in one read.
            return _dbContext.VariantGroups.Include(v => v.VariantOptions).Include(v => v.ItemVariantGroups)
                .ThenInclude(vg => vg.Item).AsNoTracking().SelectTo<VariantGroup, VariantGroupContract>()
                .ToListAsync();
        }

        public async Task<VariantGroupContract> GetById(Guid id)
        {
            // Loads the group with each option's modifier links and their modifier groups, plus
            // the item links and their chosen options. A missing id is reported as a validation
            // error rather than returning null.
            var variantGroup = await _dbContext.VariantGroups.Include(v => v.VariantOptions)
                .ThenInclude(a => a.VariantOptionModifiers)
                .ThenInclude(a => a.ModifierGroup)
                .Include(v => v.ItemVariantGroups).ThenInclude(vg => vg.ItemVariantGroupOptions)
                .Include(v => v.ItemVariantGroups).ThenInclude(vg => vg.Item).AsNoTracking()
                .FirstOrDefaultAsync(v => v.VariantGroupID == id);
            if (variantGroup == null)
                throw new HttpResponseException(ErrorType.Validation, "Variant group not found.");

            var contract = variantGroup.MapToContract<VariantGroupContract>();
            // Options are ordered by SortNumber here because the include gives no ordering
            // guarantee. Update writes SortNumber as 1, 2, 3 and so on.
            contract.VariantOptions = contract.VariantOptions.OrderBy(a => a.SortNumber).ToList();

            // Flattens the modifier links of all options into one list on the group contract.
            contract.OptionModifiers = new List<LinkedModifierContract>();
            foreach (var variantOption in variantGroup.VariantOptions)
            {
                contract.OptionModifiers.AddRange(variantOption.VariantOptionModifiers.Select(a =>
                {
                    // Sets the back-reference before mapping so MapToLinkedContract has the owning
                    // option available on each link.
                    a.VariantOption = variantOption;
                    return LinkedModifierContract.MapToLinkedContract(a, a.ModifierGroup.Name);
                }));
            }

            return contract;
        }

        public async Task<VariantGroupContract> Create(VariantGroupContract contract)
        {
            VariantGroup newVariantGroup = null;
            // Passes Guid.Empty because the new group has no id yet to exclude from the
            // duplicate-name check.
            PreUpsertValidation(Guid.Empty, contract);

            // Transactional to handle data change errors
            using (var transaction = await _dbContext.Database.BeginTransactionAsync())
            {
                try
                {
                    // Check for existing deleted version
                    var deletedVariantGroup = await _dbContext.VariantGroups.IgnoreQueryFilters()
                        .FirstOrDefaultAsync(v => v.Name == contract.Name);

                    if (deletedVariantGroup != null)
                    {
                        deletedVariantGroup.UndoSoftDelete();
                        deletedVariantGroup.DisplayName = contract.DisplayName;
                        await _dbContext.SaveChangesAsync();
                        newVariantGroup = deletedVariantGroup;
                    }
                    else
                    {
                        newVariantGroup = new VariantGroup
                        {
                            Name = contract.Name,
                            DisplayName = contract.DisplayName
                        };
                        await CreateEntityAsync(newVariantGroup);
                    }

                    // A null list is replaced with an empty one so the Where calls below can run.
                    contract.OptionModifiers = contract.OptionModifiers ?? new List<LinkedModifierContract>();
                    if (contract.VariantOptions != null)
                    {
                        var optionModifiers = new List<VariantOptionModifierContract>();
                        // Select is lazy, so this lambda runs only when AddRange enumerates it.
                        // Only then is optionModifiers filled, before the save and the
                        // UpdateOptionModifier call. Each link whose Name equals an option's name
                        // is pointed at that option's new id.
                        var variantOptions = contract.VariantOptions.Select(vo =>
                        {
                            var option = vo.MapToModel<VariantOption>();
                            option.VariantOptionID = Guid.NewGuid();
                            option.VariantGroupID = newVariantGroup.VariantGroupID;
                            optionModifiers.AddRange(contract.OptionModifiers.Where(a =>
                                    a.Name == option.Name) // will update in upsertoptionmodifer, save only by name
                                .Select(a =>
                                {
                                    a.ItemID = option.VariantOptionID;
                                    return LinkedModifierContract.BackToVariant(a);
                                }));
                            return option;
                        });
                        _dbContext.AddRange(variantOptions);
                        // The option rows must exist before their modifier links are written.
                        await _dbContext.SaveChangesAsync(); // Need to save the variant options first
                        UpdateOptionModifier(contract, optionModifiers);
                        await _dbContext.SaveChangesAsync();
                    }

                    // Commits only after every save has succeeded. Any exception rolls back,
                    // including a restored group, and is rethrown.
                    await transaction.CommitAsync();
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }

            // Reloads after the transaction so the caller gets the stored state with sorted
            // options and links.
            return await GetById(newVariantGroup.VariantGroupID);
        }

        public async Task<VariantGroupContract> Update(Guid id, VariantGroupContract contract)
        {
            // The route id overrides whatever the body carries, so validation and
            // UpdateOptionModifier, which filters by contract.VariantGroupID, use the target
            // group.
            contract.VariantGroupID = id;
            PreUpsertValidation(id, contract);
            var existingVariantGroup =
                await _dbContext.VariantGroups.AsNoTracking()
                    .FirstOrDefaultAsync(v => v.VariantGroupID == id);
            if (existingVariantGroup == null)
                throw new HttpResponseException(ErrorType.Validation, "Variant group not found.");

            // Transaction for proper data saving
            using (var transaction = await _dbContext.Database.BeginTransactionAsync())
            {
                try
                {
                    contract.MapToModel(existingVariantGroup);
                    contract.OptionModifiers = contract.OptionModifiers ?? new List<LinkedModifierContract>();
                    // Clears the navigation so Update attaches only the group row; options are
                    // handled one by one below.
                    existingVariantGroup.VariantOptions = null;
                    _dbContext.VariantGroups.Update(existingVariantGroup);
                    await _dbContext.SaveChangesAsync(); // Needs to save before adding new children entity

                    // Loaded untracked and later attached explicitly, so the matched entries can
                    // be marked Modified without clashing with tracked copies.
                    var existingVariantOptions = await _dbContext.VariantOptions
                        .Include(a => a.ItemVariantGroupOptions)
                        .Where(v => v.VariantGroupID == existingVariantGroup.VariantGroupID).AsNoTracking().ToListAsync();
                    List<VariantOptionModifierContract> optionModifiers = new List<VariantOptionModifierContract>();
                    // Options are renumbered in request order and any incoming SortNumber is
                    // replaced. For example, a request listing existing B, then a new option, then
                    // existing A stores B=1, new=2, A=3.
                    var sortNumber = 1;
                    foreach (var option in contract.VariantOptions)
                    {
                        option.VariantGroupID = id;
                        // Matching is by VariantOptionID only. An option whose id is not among the
                        // stored ones is inserted with a fresh id.
                        var editItem = existingVariantOptions.FirstOrDefault(a => a.VariantOptionID == option.VariantOptionID);
                        if (editItem == null)
                        {
                            editItem = option.MapToModel<VariantOption>();
                            editItem.VariantOptionID = Guid.NewGuid();
                            editItem.SortNumber = sortNumber++;
                            _dbContext.Add(editItem);
                        }
                        else
                        {
                            // What is left in existingVariantOptions after the loop is the set of
                            // options the request dropped.
                            existingVariantOptions.Remove(editItem);
                            option.MapToModel(editItem);
                            editItem.SortNumber = sortNumber++;
                            _dbContext.Entry(editItem).State = EntityState.Modified;
                        }
                        // Collects links that target this option by id or, when ItemID is null
                        // (treated as Guid.Empty) or unknown, by option name. Matched links are
                        // rewritten to this option's id.
                        optionModifiers.AddRange(contract.OptionModifiers.Where(a =>
                                (a.ItemID ?? Guid.Empty) == editItem.VariantOptionID ||
                                (editItem.Name ?? "") == a.Name) // will create new if id is not found, so save only based on the name
                            .Select(a =>
                            {
                                a.ItemID = editItem.VariantOptionID;
                                return LinkedModifierContract.BackToVariant(a);
                            }));
                    }
                    // Option changes are saved before the links are updated and before unmatched
                    // options are removed.
                    await _dbContext.SaveChangesAsync(); // Needs to save it change any modifiers before deleting option

                    // Update option modifiers first so it doesn't cause any related data conflict
                    UpdateOptionModifier(contract, optionModifiers);
                    await _dbContext.SaveChangesAsync();

                    // Remaining item variant option
                    if (existingVariantOptions.Any(a => (a.ItemVariantGroupOptions?.Count ?? 0) > 0))
                    {
                        throw new HttpResponseException(ErrorType.Validation, "variant.error.cannot_delete");
                    }
                    foreach (var option in existingVariantOptions)
                    {
                        // Dropped options are removed outright here, unlike DeleteMany, which
                        // soft-deletes.
                        _dbContext.Remove(option);
                    }
                    await _dbContext.SaveChangesAsync();
                    await transaction.CommitAsync();
                }
                catch
                {
                    await transaction.RollbackAsync();
                    throw;
                }
            }
            return await GetById(existingVariantGroup.VariantGroupID);
        }

        public Task Delete(Guid id)
        {
            return DeleteMany(new[] { id });
        }

        /// <summary>
        /// Ids that match no group are ignored. If any matched group is linked to an item, nothing
        /// is deleted.
        /// </summary>
        public async Task DeleteMany(Guid[] ids)
        {
            var variants = await _dbContext.VariantGroups
                .Include(vg => vg.ItemVariantGroups)
                .Where(vg => ids.Contains(vg.VariantGroupID)).ToListAsync();
            if (variants.Any(a => (a.ItemVariantGroups?.Count ?? 0) > 0))
            {
                throw new HttpResponseException(ErrorType.Validation, "variant.error.cannot_delete");
            }
            
            var varIds = variants.Select(v => v.VariantGroupID).ToList();
            var relatedOptions = await _dbContext.VariantOptions.Where(e => varIds.Contains(e.VariantGroupID)).ToListAsync();
            // Filters links through their option's group, so links of every option in the matched
            // groups are included.
            var relatedOptionModifier = await _dbContext.VariantOptionModifiers.Where(e => varIds.Contains(e.VariantOption.VariantGroupID)).ToListAsync();
            
            // Groups, options and links are soft-deleted together and written in a single save.
            variants.ForEach(v => v.SoftDelete());
            relatedOptions.ForEach(v => v.SoftDelete());
            relatedOptionModifier.ForEach(v => v.SoftDelete());
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// The group name is checked against stored group names with id excluded. Option names are
        /// checked only against each other, using the empty existing list. Fewer than two options
        /// is rejected after the duplicate checks.
        /// </summary>
        private void PreUpsertValidation(Guid id, VariantGroupContract contract)
        {
            InputValidationUtils.ValidateStringDuplications(_dbContext.VariantGroups.Select(v => new Tuple<Guid, string>(v.VariantGroupID, v.Name)), id, contract.Name, "variant.error.duplicate");
            InputValidationUtils.ValidateStringDuplications(new List<Tuple<Guid, string>>(), contract.VariantOptions.Select(v => new Tuple<Guid, string>(v.VariantOptionID, v.Name)), "variant.error.duplicate");
            if(contract.VariantOptions.Count < 2)
            {
                throw new HttpResponseException(ErrorType.Validation, "variant.error.required_more_options");
            }
        }

        /// <summary>
        /// Loads all current links of the group untracked and matches each incoming link by
        /// VariantOptionModifierID. Matched links are updated, unmatched incoming links are added,
        /// and any stored link left unmatched is soft-deleted. LastModifiedOn is stamped on each
        /// update or insert.
        /// </summary>
        private void UpdateOptionModifier(VariantGroupContract contract,
            List<VariantOptionModifierContract> optionModifiers)
        {
            // OptionsModifier Match item variant option
            var existingOptionModifiers = _dbContext.VariantOptionModifiers.AsNoTracking()
                .Where(a => a.VariantOption.VariantGroupID == contract.VariantGroupID).ToList();

            foreach (var optionModifier in optionModifiers)
            {
                var existingOptionModifier = existingOptionModifiers.FirstOrDefault(om =>
                    om.VariantOptionModifierID == optionModifier.VariantOptionModifierID);
                
                // One query per incoming link. The group's option count bounds the min and max
                // selection check.
                var modifierGroup =
                    _dbContext.ModifierGroups.Include(mg => mg.ModifierOptions).AsNoTracking().FirstOrDefault(mg =>
                        mg.ModifierGroupID == optionModifier.ModifierGroupID);
                if (modifierGroup == null)
                {
                    throw new HttpResponseException(ErrorType.Validation, "Modifier Group not found.");
                }

                ModifierService.ValidateMinMaxSelection(optionModifier.MinSelectedOptions,
                    optionModifier.MaxSelectedOptions, modifierGroup.ModifierOptions.Count);
                if (existingOptionModifier != null)
                {
                    // Removing the match leaves only stale links in the list for the soft-delete
                    // pass below.
                    existingOptionModifiers.Remove(existingOptionModifier);
                    optionModifier.MapToModel(existingOptionModifier);
                    existingOptionModifier.LastModifiedOn = DateTimeOffset.Now;
                    _dbContext.Entry(existingOptionModifier).State = EntityState.Modified;
                }
                else
                {
                    existingOptionModifier = new VariantOptionModifier();
                    optionModifier.MapToModel(existingOptionModifier);
                    existingOptionModifier.LastModifiedOn = DateTimeOffset.Now;
                    _dbContext.Entry(existingOptionModifier).State = EntityState.Added;
                }
            }

            // this existing option modifier does not belong to the variant anymore
            existingOptionModifiers.ForEach(a =>
            {
                a.SoftDelete();
                _dbContext.Entry(a).State = EntityState.Modified;
            });

            // Saves synchronously inside the caller's transaction. The caller's SaveChangesAsync
            // that follows may then have nothing left to write.
            _dbContext.SaveChanges();
        }

        // Other
        public Task<List<VariantOptionContract>> getVariantOptions()
        {
            // Runs the query synchronously on the calling thread and wraps the finished list in a
            // completed task.
            return Task.FromResult(_dbContext.VariantOptions.MapToContracts<VariantOptionContract>().ToList());
        }
    }
}
