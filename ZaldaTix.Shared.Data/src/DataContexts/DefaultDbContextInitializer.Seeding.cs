/*
 * Seeds combo products: each row parsed from IMPORT_COMBOS.csv becomes one Item of
 * CompositeItemType.Combo with a single LocationItem and its order channels. Its category, tax,
 * unit of measure, accounts and channels are looked up by name in _context. All items are added
 * together and written by one SaveChangesAsync; any exception is printed to the console and
 * rethrown, and the completion message is printed only after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using ZaldaTix.Shared.Data.Models;
using System.Linq;
using ZaldaTix.Shared.Data.Models.Enums;
using Npgsql;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        private async Task SeedCombosAsync()
        {
            try
            {
                // The number of rows and the empty-file behaviour depend on ParseCombosCSV; an
                // empty result adds nothing but still saves.
                var combos = ParseCombosCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_COMBOS.csv"));

                List<Item> items = new List<Item>();

                foreach (var itemCSV in combos)
                {
                    // SingleOrDefault gives null for an unknown name and throws when two rows
                    // share the name; a null category removes the account and tax fallbacks below.
                    var category = _context.ItemCategories.Where(c => c.Name == itemCSV.CategoryName).SingleOrDefault();
                    // A named tax wins; otherwise the LocationItem takes the tax of the category's
                    // only LocationItemCategory, and Single throws if the category has none or
                    // several. For IsTaxInclusive, "YES" gives true and any other text gives
                    // false; an empty cell gives false when no tax was found, else the category's
                    // setting. For example, an empty cell with no tax name and an inclusive
                    // category tax gives true.
                    var tax = _context.Taxes.Where(t => t.Name == itemCSV.SalesTaxName).SingleOrDefault();
                    var locationChannels = new List<ItemOrderChannel>();

                    // Empty availability cells mean available, so a row with both cells empty gets
                    // both channels and one with both set to "NO" gets none; Single throws unless
                    // exactly one channel is named "POS".
                    if (itemCSV.IsAvailableInPOS == "YES" || string.IsNullOrEmpty(itemCSV.IsAvailableInPOS))
                    {
                        locationChannels.Add(new ItemOrderChannel()
                        {
                            OrderChannel = _context.OrderChannels.Where(c => c.Name == "POS").Single(),
                        });
                    }

                    if (itemCSV.IsAvailableInMenuLive == "YES" || string.IsNullOrEmpty(itemCSV.IsAvailableInMenuLive))
                    {
                        locationChannels.Add(new ItemOrderChannel()
                        {
                            OrderChannel = _context.OrderChannels.Where(c => c.Name == "Menu.Live").Single(),
                        });
                    }

                    // An account code that is given but matches no account yields null rather than
                    // the category's account; an empty code falls back to the category, or to null
                    // when there is no category. The UOM lookup uses Single, so an unknown symbol
                    // aborts the whole seed.
                    Item item = new Item()
                    {
                        Name = itemCSV.Name,
                        DisplayName = null,
                        Category = category,
                        Description = !string.IsNullOrEmpty(itemCSV.Description) ? itemCSV.Description : null,
                        UOM = _context.UOM.Where(m => m.Symbol == itemCSV.UOMSymbol).Single(),
                        SKU = !string.IsNullOrEmpty(itemCSV.SKU) ? itemCSV.SKU : null,                        
                        IsItemVariant = false,
                        CombinationIndices = null,
                        BaseItem = null,
                        CompositeItemType = CompositeItemType.Combo,
                        IsSellable = true,
                        IsTrackedInventoryItem = false,
                        IsPerishable = false,
                        RevenueAccount = !string.IsNullOrEmpty(itemCSV.RevenueAccountCode) ? _context.Accounts.Where(a => a.Code == itemCSV.RevenueAccountCode).SingleOrDefault() : category?.RevenueAccount,
                        COGSAccount = !string.IsNullOrEmpty(itemCSV.COGSAccountCode) ? _context.Accounts.Where(a => a.Code == itemCSV.COGSAccountCode).SingleOrDefault() : category?.COGSAccount,
                        InventoryAccount = null,     // don't pull this from category, CompositeItemType is Combo so inventory tracking is disabled                      
                        ImageUrl = null,
                        IsActive = itemCSV.IsActive == "YES" || string.IsNullOrEmpty(itemCSV.IsActive),
                        IsUseAsIngredient = false,
                        IsUseAsModifier = false,

                        LocationItems = new List<LocationItem>()
                        {
                            new LocationItem()
                            {
                                // Price falls back to zero when the cell is empty or not a number,
                                // so a bad price is stored silently rather than rejected.
                                Cost = decimal.Zero,
                                Price = decimal.TryParse(itemCSV.Price, CultureInfo.InvariantCulture, out var parsedPriceCSV) ? parsedPriceCSV : decimal.Zero,
                                Tax = tax ?? category?.LocationItemCategories?.Single().Tax,
                                IsTaxInclusive = !string.IsNullOrEmpty(itemCSV.IsTaxInclusive) ? (bool?)(itemCSV.IsTaxInclusive == "YES") : (tax ?? category?.LocationItemCategories?.Single().Tax) == null ? false : category?.LocationItemCategories?.Single().IsTaxInclusive,
                                PreferedVendor = null,
                                StockUnits = 0,
                                SafetyStockLevel = 0,
                                ShelfLifeAlertDays = 0,
                                IsAvailableForSelection = true,
                            }
                        },

                        ItemOrderChannels = locationChannels,
                    };

                    items.Add(item);
                }

                // Adding the items also tracks their LocationItems and ItemOrderChannels; nothing
                // reaches the database until the save below.
                _context.Items.AddRange(items);

                await _context.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // throw; rethrows with the original stack, so a failing row stops seeding and the
                // caller sees the error.
                Console.Out.WriteLine(ex);
                throw;
            }

            System.Console.Out.WriteLine("Seed Combos Complete");
        }
    }
}
