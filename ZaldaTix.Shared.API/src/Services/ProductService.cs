using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Extensions;
using ZaldaTix.Shared.API.Services.Interfaces;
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
    /// Products are the sellable items; their price, cost and tax live in one location row, as
    /// ComboService keeps it for combos.
    /// </summary>
    public class ProductService : DataRepositoryBase<Item>, IProductService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly IMenuService _menuService;
        private readonly IDiscountService _discountService;

        private string duplicateNameError = "product.error.duplicate.name";
        private string duplicateSKUError = "product.error.duplicate.sku";
        private string notFoundError = "Product not found.";

        public ProductService(DefaultDbContext dbContext, IMenuService menuService, IDiscountService discountService)
            : base(dbContext, e => e.Items, e => e.ItemID, (e, id) => e.ItemID = id)
        {
            _dbContext = dbContext;
            _menuService = menuService;
            _discountService = discountService;
        }

        public async Task<ItemContract> Get(Guid id)
        {
            return (await _dbContext.Items
                .Include(i => i.LocationItems).ThenInclude(l => l.Tax)
                .AsNoTracking()
                .FirstOrDefaultAsync(i => i.ItemID == id && i.IsSellable))
                .MapToContract<ItemContract>();
        }

        /// <summary>
        /// Base products (not variants) with their variations nested; the request has no criteria
        /// yet, so every sellable product is returned.
        /// </summary>
        public async Task<List<ProductContract>> GetSellableItems(SearchProductRequest searchProductRequest)
        {
            return (await _dbContext.Items
                .Include(i => i.LocationItems).ThenInclude(l => l.Tax)
                .Include(i => i.ItemOrderChannels)
                .Include(i => i.ItemVariations).ThenInclude(v => v.LocationItems).ThenInclude(l => l.Tax)
                .Include(i => i.ItemVariations).ThenInclude(v => v.ItemOrderChannels)
                .Where(i => i.IsSellable && i.BaseItemID == null)
                .OrderBy(i => i.Name)
                .AsNoTracking()
                .ToListAsync())
                .MapToContracts<ProductContract>().ToList();
        }

        public Task<List<ProductSlimModel>> GetProductSlims(SearchProductRequest searchProductRequest)
        {
            return _dbContext.Items.AsNoTracking()
                .Where(i => i.IsSellable)
                .OrderBy(i => i.Name)
                .SelectTo<Item, ProductSlimModel>()
                .ToListAsync();
        }

        public async Task Create(ItemContract data)
        {
            if (_dbContext.Items.Find(data.ItemID) != null)
            {
                throw new HttpResponseException(ErrorType.Validation, "Item is exist.", null, 400);
            }
            Validate(data);
            var item = data.MapToModel<Item>();
            SetProductProperty(item);
            KeepOneLocationItem(item);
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
            var existing = await _dbContext.Items.FirstOrDefaultAsync(i => i.ItemID == id && i.IsSellable);
            if (existing == null)
            {
                throw new NotFoundException(notFoundError);
            }
            data.ItemID = id;
            Validate(data);
            // A combo stays a combo; its choices are ComboService's.
            var compositeItemType = existing.CompositeItemType;
            _dbContext.Entry(existing).CurrentValues.SetValues(data);
            SetProductProperty(existing);
            existing.CompositeItemType = compositeItemType;
            await UpdateLocationItem(_dbContext, id, data.LocationItems?.FirstOrDefault());
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Soft-deletes the product with its location rows, order channel and menu links, and its
        /// variations with their location rows, in one save.
        /// </summary>
        public async Task Delete(Guid id)
        {
            var item = await _dbContext.Items
                .Include(i => i.LocationItems)
                .Include(i => i.ItemOrderChannels)
                .Include(i => i.MenuItems)
                .Include(i => i.ItemVariations).ThenInclude(v => v.LocationItems)
                .FirstOrDefaultAsync(i => i.ItemID == id && i.IsSellable);
            if (item == null)
            {
                throw new NotFoundException(notFoundError);
            }
            var allEntities = new List<ISoftDeleteEntity> { item };
            allEntities.AddRange(item.LocationItems);
            allEntities.AddRange(item.ItemOrderChannels);
            allEntities.AddRange(item.MenuItems);
            allEntities.AddRange(item.ItemVariations);
            allEntities.AddRange(item.ItemVariations.SelectMany(v => v.LocationItems));
            allEntities.SoftDelete();
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteMany(Guid[] ids)
        {
            foreach (var id in ids)
            {
                await Delete(id);
            }
        }

        /// <summary>
        /// The flags ProductContract shows: IsActive and IsTrackedInventoryItem on the item,
        /// IsAvailableForSelection and IsTaxInclusive on its location rows. Any other name throws.
        /// </summary>
        public async Task UpdateFlag(Guid id, string flagName, bool newValue)
        {
            var item = await _dbContext.Items.Include(i => i.LocationItems)
                .FirstOrDefaultAsync(i => i.ItemID == id && i.IsSellable);
            if (item == null)
            {
                throw new NotFoundException(notFoundError);
            }
            switch (flagName)
            {
                case "IsActive":
                    item.IsActive = newValue;
                    break;
                case "IsTrackedInventoryItem":
                    item.IsTrackedInventoryItem = newValue;
                    break;
                case "IsAvailableForSelection":
                    foreach (var locationItem in item.LocationItems)
                        locationItem.IsAvailableForSelection = newValue;
                    break;
                case "IsTaxInclusive":
                    foreach (var locationItem in item.LocationItems)
                        locationItem.IsTaxInclusive = newValue;
                    break;
                default:
                    throw new ModelInvalidException("invalid flag name");
            }
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// Links are read with query filters ignored, so a soft-deleted link to a channel sent
        /// again is restored rather than duplicated; links to channels not sent are soft-deleted.
        /// </summary>
        public async Task UpdateOrderChannel(Guid id, List<int> newOrderChannelIds)
        {
            if (!await _dbContext.Items.AnyAsync(i => i.ItemID == id && i.IsSellable))
            {
                throw new NotFoundException(notFoundError);
            }
            var existingLinks = await _dbContext.ItemOrderChannels.IgnoreQueryFilters()
                .Where(e => e.ItemID == id).ToListAsync();
            foreach (var orderChannelId in (newOrderChannelIds ?? new List<int>()).Distinct())
            {
                var link = existingLinks.FirstOrDefault(e => e.OrderChannelID == orderChannelId);
                if (link != null)
                {
                    if (link.HasBeenDeleted())
                    {
                        link.UndoSoftDelete();
                    }
                    existingLinks.Remove(link);
                }
                else
                {
                    _dbContext.ItemOrderChannels.Add(new ItemOrderChannel { ItemID = id, OrderChannelID = orderChannelId });
                }
            }
            existingLinks.Where(e => !e.HasBeenDeleted()).SoftDelete();
            await _dbContext.SaveChangesAsync();
        }

        /// <summary>
        /// The active sellable items (variants included, as orders name them) with their images,
        /// and the modifier, combo, menu and discount records, each list flat and linked by ids.
        /// </summary>
        public async Task<POSCombinedModel> GetPOSItems()
        {
            return new POSCombinedModel
            {
                Products = await AllOf<Item, ProductWithImageContract>(_dbContext.Items
                    .Include(i => i.LocationItems).ThenInclude(l => l.Tax)
                    .Include(i => i.ItemOrderChannels)
                    .Where(i => i.IsSellable && i.IsActive)),
                ModifierGroups = await AllOf<ModifierGroup, ModifierGroupContract>(_dbContext.ModifierGroups),
                SubModifierGroups = await AllOf<SubModifierGroup, SubModifierGroupContract>(_dbContext.SubModifierGroups),
                ModifierOptions = await AllOf<ModifierOption, ModifierOptionContract>(_dbContext.ModifierOptions
                    .Include(o => o.LocationModifierOptions)),
                ItemModifiers = await AllOf<ItemModifier, ItemModifierContract>(_dbContext.ItemModifiers),
                ItemCategoryModifiers = await AllOf<ItemCategoryModifier, ItemCategoryModifierContract>(_dbContext.ItemCategoryModifiers),
                VariantOptionModifiers = await AllOf<VariantOptionModifier, VariantOptionModifierContract>(_dbContext.VariantOptionModifiers),
                ModifierOptionModifiers = await AllOf<ModifierOptionModifier, ModifierOptionModifierContract>(_dbContext.ModifierOptionModifiers),
                ComboChoices = await AllOf<ComboChoice, ComboChoiceContract>(_dbContext.ComboChoices
                    .Include(c => c.ComboChoiceItems).ThenInclude(c => c.ComboChoiceItemVariantOptions)),
                Menus = await _menuService.All(),
                Discounts = await _discountService.All(true)
            };
        }

        private static async Task<List<TContract>> AllOf<TEntity, TContract>(IQueryable<TEntity> query) where TEntity : class
        {
            return (await query.AsNoTracking().ToListAsync()).MapToContracts<TContract>().ToList();
        }

        /// <summary>
        /// Name and SKU are unique among all items (an empty SKU is not checked); the item's own
        /// key is passed so that keeping its values is no duplicate.
        /// </summary>
        private void Validate(ItemContract data)
        {
            InputValidationUtils.ValidateStringDuplications(_dbContext.Items.Select(i => new Tuple<Guid, String>(i.ItemID, i.Name)).AsNoTracking(),
                data.ItemID, data.Name, duplicateNameError);
            if (data.SKU.NullIfEmpty() != null)
                InputValidationUtils.ValidateStringDuplications(_dbContext.Items.Where(a => a.SKU != null).AsNoTracking().ToList().Select(i => new Tuple<Guid, String>(i.ItemID, i.SKU)),
                    data.ItemID, data.SKU, duplicateSKUError);
        }

        /// <summary>
        /// Every product and ingredient keeps one location row; one is made when none was sent.
        /// </summary>
        internal static void KeepOneLocationItem(Item item)
        {
            var locationItem = item.LocationItems?.FirstOrDefault() ?? new LocationItem();
            locationItem.ItemID = item.ItemID;
            locationItem.Tax = null;
            item.LocationItems = new List<LocationItem> { locationItem };
        }

        internal static async Task UpdateLocationItem(DefaultDbContext dbContext, Guid itemId, LocationItemContract sent)
        {
            if (sent == null)
            {
                return;
            }
            var locationItem = await dbContext.LocationItems.FirstOrDefaultAsync(l => l.ItemID == itemId);
            if (locationItem == null)
            {
                locationItem = new LocationItem { ItemID = itemId };
                dbContext.LocationItems.Add(locationItem);
            }
            // The stored keys are kept whatever the contract carries.
            sent.LocationItemID = locationItem.LocationItemID;
            sent.ItemID = itemId;
            dbContext.Entry(locationItem).CurrentValues.SetValues(sent);
        }

        private static void SetProductProperty(Item item)
        {
            item.IsSellable = true;
            item.CompositeItemType = CompositeItemType.NonComposite;
            item.SKU = item.SKU.NullIfEmpty();
        }
    }
}
