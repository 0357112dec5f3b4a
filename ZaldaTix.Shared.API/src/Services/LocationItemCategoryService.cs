/*
 * Maps location item categories between contract and data models and stores them through the base
 * repository. Lookups in Delete, DeleteMany, Get, Update and UpdateTaxInclusive match on
 * ItemCategoryID, which is not the LocationItemCategoryID key that the base is given, so one
 * category id can match several rows. Update and UpdateTaxInclusive act as upserts. They change
 * the first matching row, or they build a new contract and send it through Create when no row
 * matches.
 */
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{

    public class LocationItemCategoryService : DataRepositoryBase<LocationItemCategory>, ILocationItemCategoryService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        /// <summary>
        /// The three lambdas give the base the LocationItemCategories set, how to read the
        /// LocationItemCategoryID key and how to assign it.
        /// </summary>
        public LocationItemCategoryService(DefaultDbContext dbContext,
            ILogService logService)
            : base(dbContext, (e) => { return e.LocationItemCategories; }, (e) => { return e.LocationItemCategoryID; }, (e, id) => { e.LocationItemCategoryID = id; })
        {
            _dbContext = dbContext;
            _logService = logService;
        }
        public async Task<int> Create(Contract.Models.LocationItemCategoryContract item)
        {
            var categoryId = item.LocationItemCategoryID;
            // The incoming LocationItemCategoryID is checked against stored keys, and a match
            // throws InvalidActionException. Otherwise the contract is mapped onto a fresh entity
            // and the CreateEntityAsync result is returned.
            var oldItemCategory = await GetEntityAsync(categoryId);
            if (oldItemCategory != null)
            {
                throw new InvalidActionException("Expect new Tax without an existing identifier");
            }
            var dbModel = new LocationItemCategory();
            item.MapToModel(dbModel);
            return await CreateEntityAsync(dbModel);
        }

        public async Task<int> Delete(Guid categoryId)
        {
            // Every row with this ItemCategoryID is removed in one base call. When nothing
            // matches, 0 is returned without calling the base.
            var existingItemCategories = _dbContext.LocationItemCategories.Where(a => a.ItemCategoryID == categoryId).ToArray(); ;
            if (existingItemCategories.Count() == 0)
            {
                return 0;
            }
            return await DeleteEntitiesAsync(existingItemCategories);
        }

        public async Task<int> DeleteMany(Guid[] categoryIds)
        {
            int rowCount = 0;
            // The per-id counts are summed, so an empty array or ids with no rows add 0 to the
            // total.
            foreach (var categoryId in categoryIds)
            {
                var existingItemCategories = _dbContext.LocationItemCategories.Where(a => a.ItemCategoryID == categoryId).ToArray(); ;
                if (existingItemCategories.Count() == 0)
                {
                    continue;
                }
                rowCount += await DeleteEntitiesAsync(existingItemCategories);
            }
            return rowCount;
        }

        public IList<Contract.Models.LocationItemCategoryContract> GetMany()
        {
            return _dbContext.LocationItemCategories.MapToContracts<Contract.Models.LocationItemCategoryContract>().ToList();
        }

        /// <summary>
        /// Gets the information about an item category.  Throws if it does not exist
        /// </summary>
        public Contract.Models.LocationItemCategoryContract Get(Guid categoryId)
        {
            // First raises InvalidOperationException when no row matches. When several rows share
            // the id, the first one is mapped.
            var result = _dbContext.LocationItemCategories.First(a => a.ItemCategoryID == categoryId);
            return result.MapToContract<Contract.Models.LocationItemCategoryContract>();
        }

        public async Task<int> Update(Guid categoryId, Contract.Models.LocationItemCategoryContract model)
        {
            var storedModel = _dbContext.LocationItemCategories.FirstOrDefault(a => a.ItemCategoryID == categoryId);
            if (storedModel != null)
            {
                // Only TaxID and IsTaxInclusive are copied from the model; its other fields are
                // ignored.
                storedModel.TaxID = model.TaxID;
                storedModel.IsTaxInclusive = model.IsTaxInclusive;
                return await UpdateEntityAsync(storedModel);
            }
            else
            {
                // The new contract carries categoryId as ItemCategoryID so that later lookups by
                // category find it. It also goes through Create and that method's key check.
                var newModel = new Contract.Models.LocationItemCategoryContract()
                {
                    ItemCategoryID = categoryId,
                    TaxID = model.TaxID,
                    IsTaxInclusive = model.IsTaxInclusive
                };
                return await Create(newModel);
            }
        }

        public async Task<int> UpdateTaxInclusive(Guid categoryId, bool IsTaxInclusive)
        {
            var storedModel = _dbContext.LocationItemCategories.FirstOrDefault(a => a.ItemCategoryID == categoryId);
            if (storedModel != null)
            {
                storedModel.IsTaxInclusive = IsTaxInclusive;
                return await UpdateEntityAsync(storedModel);
            }
            else
            {
                // Unlike Update, this path sets no TaxID, so the created row keeps that field's
                // default.
                var newModel = new Contract.Models.LocationItemCategoryContract()
                {
                    ItemCategoryID = categoryId,
                    IsTaxInclusive = IsTaxInclusive
                };
                return await Create(newModel);
            }
        }
    }
}
