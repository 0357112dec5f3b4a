/*
 * Loads location items, modifier options, combo choices, discounts and modifier bindings from the
 * database into in-memory dictionaries keyed by their IDs, so order processing can look them up
 * without further queries. Load must be awaited before any dictionary property is read, because
 * each property throws while its backing field is still null. Load fills the dictionaries one
 * after another, so if a query fails partway, the earlier dictionaries stay set and the later ones
 * stay null. The binding dictionary merges IDs from five tables into one map that records whether
 * each binding carries a cost or should be ignored.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public class OrderProcessingDataSource : IOrderProcessingDataSource
    {
        private Dictionary<Guid, ModifierOption> _optionDict;

        private Dictionary<Guid, ModifierBinding> _bindingDict;

        private Dictionary<Guid, ComboChoice> _comboChoiceDict;

        private Dictionary<Guid, LocationItem> _locItemDict;

        private Dictionary<Guid, Discount> _discountDict;

        private DefaultDbContext db { get; set; }

        public OrderProcessingDataSource(DefaultDbContext dbContext)
        {
            db = dbContext;
        }
        
        public Dictionary<Guid, ModifierOption> ModifierOptionDict
        {
            get
            {
                if (_optionDict == null)
                {
                    throw new Exception("Load() method should be called first.");
                }
                return _optionDict;
            }
        }

        public Dictionary<Guid, ModifierBinding> ModifierBindingDict
        {
            get
            {
                if (_bindingDict == null)
                {
                    throw new Exception("Load() method should be called first.");
                }
                return _bindingDict;
            }
        }

        public Dictionary<Guid, ComboChoice> ComboChoiceDict
        {
            get
            {
                if (_comboChoiceDict == null)
                {
                    throw new Exception("Load() method should be called first.");
                }
                return _comboChoiceDict;
            }
        }

        public Dictionary<Guid, LocationItem> ItemDict
        {
            get
            {
                if (_locItemDict == null)
                {
                    throw new Exception("Load() method should be called first.");
                }
                return _locItemDict;
            }
        }

        public Dictionary<Guid, Discount> DiscountDict
        {
            get
            {
                if (_discountDict == null)
                {
                    throw new Exception("Load() method should be called first.");
                }
                return _discountDict;
            }
        }

        public async Task Load()
        {
            // Keyed by ItemID rather than by a location-item ID, so ToDictionaryAsync throws if
            // two location items share an ItemID. Tax with its components and Item are loaded
            // eagerly because later readers use them, such as the item name in the order logging.
            _locItemDict = await db.LocationItems
                .Include(i => i.Tax)
                .ThenInclude(t => t.TaxComponents)
                .Include(i => i.Item)
                .ToDictionaryAsync(i => i.ItemID, i => i);

            // The location-level option rows are included so that per-location data is available
            // on each option without another query.
            _optionDict = await db.ModifierOptions
                .Include(m => m.LocationModifierOptions)
                .ToDictionaryAsync(m => m.ModifierOptionID);

            // Both include chains start from ComboChoiceItems, so each item carries its variant
            // options with their location rows and also its own location rows.
            _comboChoiceDict = await db.ComboChoices
                .Include(c => c.ComboChoiceItems)
                    .ThenInclude(c => c.ComboChoiceItemVariantOptions)
                        .ThenInclude(c => c.LocationComboChoiceItemVariantOptions)
                .Include(c => c.ComboChoiceItems)
                    .ThenInclude(c => c.LocationComboChoiceItems)
                .ToDictionaryAsync(c => c.ComboChoiceID);

            _discountDict = await db.Discounts.ToDictionaryAsync(d => d.DiscountID);

            // A single dictionary spans all five tables, and Add throws if the same Guid appears
            // twice, whether within one table or across tables.
            _bindingDict = new Dictionary<Guid, ModifierBinding>();

            (await db.ItemModifiers.ToListAsync()).ForEach((i) =>
            {
                _bindingDict.Add(i.ItemModifierID, new ModifierBinding() { BindingId = i.ItemModifierID, HasAssociatedCost = i.HasAssociatedCost });
            });
            (await db.ItemCategoryModifiers.ToListAsync()).ForEach((i) =>
            {
                _bindingDict.Add(i.ItemCategoryModifierID, new ModifierBinding() { BindingId = i.ItemCategoryModifierID, HasAssociatedCost = i.HasAssociatedCost });
            });
            (await db.VariantOptionModifiers.ToListAsync()).ForEach((i) =>
            {
                _bindingDict.Add(i.VariantOptionModifierID, new ModifierBinding() { BindingId = i.VariantOptionModifierID, HasAssociatedCost = i.HasAssociatedCost });
            });
            (await db.ModifierOptionModifiers.ToListAsync()).ForEach((i) =>
            {
                _bindingDict.Add(i.ModifierOptionModifierID, new ModifierBinding() { BindingId = i.ModifierOptionModifierID, HasAssociatedCost = i.HasAssociatedCost });
            });
            (await db.SubModifierGroups.Select(s => s.SubModifierGroupID).ToListAsync()).ForEach((id) =>
            {
                _bindingDict.Add(id, new ModifierBinding() { BindingId = id, Ignore = true });
            });
        }
    }

    /// <summary>
    /// Lookup record for one modifier link. BindingId repeats the dictionary key, HasAssociatedCost
    /// is copied from the source row, and Ignore is set only for sub-modifier groups.
    /// </summary>
    public class ModifierBinding
    {
        public Guid BindingId { get; set; }

        public bool HasAssociatedCost { get; set; }

        public bool Ignore { get; set; }
    }
}
