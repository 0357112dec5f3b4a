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
    /// Ingredients are the items that are not sold, shaped as the seeding makes them: usable as
    /// ingredient, not composite, with one location row for cost and stock.
    /// </summary>
    public class IngredientService : DataRepositoryBase<Item>, IIngredientService
    {
        private readonly DefaultDbContext _dbContext;

        private string duplicateNameError = "ingredient.error.duplicate.name";
        private string notFoundError = "Ingredient not found.";

        public IngredientService(DefaultDbContext dbContext) : base(dbContext, e => e.Items, e => e.ItemID, (e, id) => e.ItemID = id)
        {
            _dbContext = dbContext;
        }

        public async Task<ItemContract> Get(Guid id)
        {
            return (await _dbContext.Items
                .Include(i => i.LocationItems)
                .AsNoTracking()
                .FirstOrDefaultAsync(i => i.ItemID == id && !i.IsSellable))
                .MapToContract<ItemContract>();
        }

        public Task<List<IngredientContract>> GetAll()
        {
            return _dbContext.Items.AsNoTracking()
                .Where(i => !i.IsSellable)
                .OrderBy(i => i.Name)
                .SelectTo<Item, IngredientContract>()
                .ToListAsync();
        }

        public async Task Create(ItemContract data)
        {
            if (_dbContext.Items.Find(data.ItemID) != null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Item is exist.", null, 400);
            }
            ValidateName(data);
            var item = data.MapToModel<Item>();
            SetIngredientProperty(item);
            ProductService.KeepOneLocationItem(item);
            _dbContext.Items.Add(item);
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Only the values the contract carries are copied onto the stored item (SetValues reads
        /// the properties of the same name). The stored location row takes the first one sent;
        /// when none is sent it stays as it is.
        /// </summary>
        public async Task Update(Guid id, ItemContract data)
        {
            var existing = await _dbContext.Items.FirstOrDefaultAsync(i => i.ItemID == id && !i.IsSellable);
            if (existing == null)
            {
                throw new NotFoundException(notFoundError);
            }
            data.ItemID = id;
            ValidateName(data);
            _dbContext.Entry(existing).CurrentValues.SetValues(data);
            SetIngredientProperty(existing);
            await ProductService.UpdateLocationItem(_dbContext, id, data.LocationItems?.FirstOrDefault());
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Soft-deletes the ingredient and its location rows.
        /// </summary>
        public async Task Delete(Guid id)
        {
            var item = await _dbContext.Items.Include(i => i.LocationItems)
                .FirstOrDefaultAsync(i => i.ItemID == id && !i.IsSellable);
            if (item == null)
            {
                throw new NotFoundException(notFoundError);
            }
            item.SoftDelete();
            item.LocationItems.SoftDelete();
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteMany(Guid[] ids)
        {
            foreach (var id in ids)
            {
                await Delete(id);
            }
        }

        public async Task SetStatus(Guid id, bool status)
        {
            var item = await _dbContext.Items.FirstOrDefaultAsync(i => i.ItemID == id && !i.IsSellable);
            if (item == null)
            {
                throw new NotFoundException(notFoundError);
            }
            item.IsActive = status;
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Names are unique among all items; the item's own key is passed so that keeping its name
        /// is no duplicate.
        /// </summary>
        private void ValidateName(ItemContract data)
        {
            InputValidationUtils.ValidateStringDuplications(_dbContext.Items.Select(i => new Tuple<Guid, String>(i.ItemID, i.Name)).AsNoTracking(),
                data.ItemID, data.Name, duplicateNameError);
        }

        private static void SetIngredientProperty(Item item)
        {
            item.IsSellable = false;
            item.IsUseAsIngredient = true;
            item.IsItemVariant = false;
            item.CompositeItemType = CompositeItemType.NonComposite;
            item.SKU = item.SKU.NullIfEmpty();
        }
    }
}
