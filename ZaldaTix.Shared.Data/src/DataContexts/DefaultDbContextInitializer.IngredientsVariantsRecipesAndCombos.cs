/*
 * Reads CSV seed files from Seed_Data/Imports and turns their rows into entity graphs for
 * ingredients, variant groups with options, recipe lines and combo choices, which are saved
 * through the shared _context. Each Parse*CSV method skips the header line, splits every other
 * line with the same quote-aware regex, and copies fixed column positions into string properties
 * of a CSV row object. The Seed* methods convert those strings to numbers, flags and enums, and
 * look up referenced rows by name, symbol or code. Every entity referenced this way must already
 * exist before the step that looks it up runs. Each Seed method shown logs and rethrows any
 * exception, and prints its completion message only on success.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// RULES TO SEED DATA
    /// 
    /// * Seeding data must be in a form of file matching the corresponding model schemas
    /// * Seeding data must be in a sub-folder of "Seed_Data"
    /// * There must me only one seeding file per you schema
    /// * Prepaer the following class to deal with the data
    /// * Use "ParseObjectCSV" method for importing the data
    /// * "SeedObject" must match the "SeedObjectCSV" plus all the mapping values
    /// 
    /// </summary>
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        /// <summary>
        /// Builds one ingredient Item per CSV row, each with a single LocationItem that holds cost
        /// and stock figures, then saves them all with one SaveChangesAsync call.
        /// </summary>
        private async Task SeedIngredients()
        {
            // Any exception in the block is written to the console and rethrown, so the caller
            // still sees the failure.
            try
            {
                // Load CSV
                List<ItemCSV> ingredientsCSV = ParseIngredientsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_INGREDIENTS.csv"));

                // Prepare objects
                List<Item> ingredients = new();
                List<InventoryAdjustment> inventoryAdjustments = new();

                // Save data
                foreach (var itemCSV in ingredientsCSV)
                {
                    // Ingredients are tracked, non-sellable, non-variant and non-composite, and
                    // can be used both as ingredients and as modifiers. The lookups inside behave
                    // differently: UOM and vendor use Single, which throws when no row or more
                    // than one row matches, while the two accounts use SingleOrDefault, so an
                    // unknown account code leaves the account null. IsPerishable is true only for
                    // "YES". IsActive is true for "YES" or a blank cell, so only another value
                    // such as "NO" makes an ingredient inactive. The parser upper-cases both
                    // flags, so "yes" also counts.
                    Item ingredient = new()
                    {
                        Name = itemCSV.Name,
                        DisplayName = null,
                        Category = null,
                        Description = !string.IsNullOrEmpty(itemCSV.Description) ? itemCSV.Description : null,
                        UOM = _context.UOM.Single(m => m.Symbol == itemCSV.UOMSymbol),
                        SKU = !string.IsNullOrEmpty(itemCSV.SKU) ? itemCSV.SKU : null,
                        IsItemVariant = false,
                        CombinationIndices = null,
                        BaseItem = null,
                        CompositeItemType = CompositeItemType.NonComposite,
                        IsSellable = false,
                        IsTrackedInventoryItem = true,
                        IsPerishable = itemCSV.IsPerishable == "YES",
                        RevenueAccount = null,
                        COGSAccount = !string.IsNullOrEmpty(itemCSV.COGSAccountCode) ? _context.Accounts.SingleOrDefault(a => a.Code == itemCSV.COGSAccountCode) : null,
                        InventoryAccount = !string.IsNullOrEmpty(itemCSV.InventoryAccountCode) ? _context.Accounts.SingleOrDefault(a => a.Code == itemCSV.InventoryAccountCode) : null,
                        ImageUrl = null,
                        IsActive = itemCSV.IsActive == "YES" || string.IsNullOrEmpty(itemCSV.IsActive),
                        IsUseAsIngredient = true,
                        IsUseAsModifier = true,
                        LocationItems = new List<LocationItem>
                        {
                            new() {
                                // Cost falls back to 0 when the value is empty or not a number.
                                Cost = decimal.TryParse(itemCSV.Cost, CultureInfo.InvariantCulture, out decimal cost) ? cost : 0,
                                Price = 0,
                                Tax = null,
                                IsTaxInclusive = false,
                                PreferedVendor = !string.IsNullOrEmpty(itemCSV.PreferredVendor) ? _context.Vendors.Single(v => v.Name == itemCSV.PreferredVendor) : null,
                                StockUnits = float.TryParse(itemCSV.StockUnits, CultureInfo.InvariantCulture, out float stockUnit) ? stockUnit : 0,
                                SafetyStockLevel = float.TryParse(itemCSV.SafetyStockLevel, CultureInfo.InvariantCulture, out float safetyStockLevel) ? safetyStockLevel : 0,
                                ShelfLifeAlertDays = int.TryParse(itemCSV.ShelfLifeAlertDays, out int shelfLifeAlertDays) ? shelfLifeAlertDays : 0,
                                IsAvailableForSelection = false,
                            }
                        }
                    };

                    // StockUnits and SafetyStockLevel are parsed with the invariant culture, so
                    // "12.5" gives 12.5 and a blank cell gives 0. ShelfLifeAlertDays must be a
                    // whole number: "7" gives 7, while "7.5" fails to parse and gives 0.
                    ingredients.Add(ingredient);
                }

                // The lookups run while the objects are built, so an unknown UOM symbol or vendor
                // throws before anything is added or saved.
                _context.Items.AddRange(ingredients);
                _context.InventoryAdjustments.AddRange(inventoryAdjustments);

                await _context.SaveChangesAsync();
            }
            catch (System.Exception e)
            {
                // Console output is the only logging here; `throw;` keeps the original stack
                // trace.
                System.Console.WriteLine(e);
                throw;
            }

            // Reached only when the save succeeded, because the catch block always rethrows.
            System.Console.WriteLine("Seed Ingredients Complete");
        }

        /// <summary>
        /// Expects at least 13 columns per data line, in the order read below. A line with fewer
        /// fields throws IndexOutOfRangeException, and extra columns are ignored. Only Name,
        /// Description and PreferredVendor pass through CleanUpDoubleQuotesCSV; the other fields
        /// are only trimmed. The YES/NO flags are upper-cased here so the seed step can compare
        /// them with "YES".
        /// </summary>
        private static List<ItemCSV> ParseIngredientsCSV(string path)
        {
            List<ItemCSV> ingredientsCSV = new();
            // `using var` disposes the reader when the method returns, including when a short line
            // throws.
            using var fileStream = new StreamReader(path);

            // Read headers
            fileStream.ReadLine();

            string line;
            // ReadLine returns null at end of file, which ends the loop. A blank line splits into
            // a single empty field, so indexing any later column throws.
            while ((line = fileStream.ReadLine()) != null)
            {
                // Splits on a comma only when an even number of double quotes follows it up to the
                // end of the line, so a comma inside a quoted field does not split. For example,
                // `Tomato,"Red, ripe",kg` gives three fields, with `"Red, ripe"` still in its
                // quotes.
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                ingredientsCSV.Add(new()
                {
                    Name = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    UOMSymbol = fields[1].Trim(),
                    Description = CleanUpDoubleQuotesCSV(fields[2].Trim()),
                    COGSAccountCode = fields[3].Trim(),
                    InventoryAccountCode = fields[4].Trim(),
                    SKU = fields[5].Trim(),
                    PreferredVendor = CleanUpDoubleQuotesCSV(fields[6].Trim()),
                    Cost = fields[7].Trim(),
                    IsPerishable = fields[8].Trim().ToUpper(),
                    ShelfLifeAlertDays = fields[9].Trim(),
                    SafetyStockLevel = fields[10].Trim(),
                    StockUnits = fields[11].Trim(),
                    IsActive = fields[12].Trim().ToUpper()
                });
            }

            return ingredientsCSV;
        }

        /// <summary>
        /// Groups CSV rows into VariantGroups. Rows that share the same group name and display name
        /// become one group, and each row in that group becomes one VariantOption.
        /// </summary>
        private async Task SeedVariantGroups()
        {
            try
            {
                // Load CSV
                List<VariantGroupCSV> variantGroupsCSV = ParseVariantGroupsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_VARIANT_GROUPS.csv"));
                List<VariantGroup> variantGroups = new();

                // Distinct compares the value tuples field by field, so a group name that appears
                // with two different display names produces two separate groups.
                IEnumerable<(string GroupName, string GroupDisplayName)> groupList = variantGroupsCSV.Select(v => (v.GroupName, v.GroupDisplayName)).Distinct();
                int sortNumber = 0;
                foreach ((string GroupName, string GroupDisplayName) variantGroupCSV in groupList)
                {
                    // Parse Options
                    sortNumber = 0;
                    List<VariantOption> variantOptions = new();
                    // Scans the whole row list again for every group, and keeps file order, which
                    // sets the sort numbers. Duplicate option rows become duplicate options.
                    List<VariantGroupCSV> optionsCSV = variantGroupsCSV.Where(v => v.GroupName == variantGroupCSV.GroupName && v.GroupDisplayName == variantGroupCSV.GroupDisplayName).ToList();
                    foreach (VariantGroupCSV option in optionsCSV)
                    {
                        sortNumber += 1;
                        VariantOption variantOption = new()
                        {
                            Name = option.OptionName,
                            Description = !string.IsNullOrEmpty(option.OptionDescription) ? option.OptionDescription : null,
                            SortNumber = sortNumber
                        };
                        variantOptions.Add(variantOption);
                    }

                    // Create Group
                    VariantGroup variantGroup = new()
                    {
                        Name = variantGroupCSV.GroupName,
                        DisplayName = variantGroupCSV.GroupDisplayName,
                        VariantOptions = variantOptions
                    };
                    variantGroups.Add(variantGroup);
                }

                // Save data
                _context.VariantGroups.AddRange(variantGroups);
                // All groups and their options are added together and saved in one call.
                await _context.SaveChangesAsync();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                throw;
            }

            System.Console.WriteLine("Seed Variant Groups and Options Complete");
        }

        /// <summary>
        /// Expects four columns per line: group name, group display name, option name and option
        /// description. Every field passes through CleanUpDoubleQuotesCSV. The same short-line and
        /// blank-line rules apply as in the ingredient parser.
        /// </summary>
        private static List<VariantGroupCSV> ParseVariantGroupsCSV(string path)
        {
            List<VariantGroupCSV> variantGroupCSV = new();
            using var fileStream = new StreamReader(path);
            
            // Read headers
            fileStream.ReadLine();

            string line;
            while ((line = fileStream.ReadLine()) != null)
            {
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                variantGroupCSV.Add(new()
                {
                    GroupName = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    GroupDisplayName = CleanUpDoubleQuotesCSV(fields[1].Trim()),
                    OptionName = CleanUpDoubleQuotesCSV(fields[2].Trim()),
                    OptionDescription = CleanUpDoubleQuotesCSV(fields[3].Trim())
                });
            }

            return variantGroupCSV;
        }

        /// <summary>
        /// Expects 31 columns per line, index 0 to 30. A product may name up to three variant group
        /// and option pairs, in columns 6 to 11. The flag columns are upper-cased and the numeric
        /// columns are only trimmed, so they are converted later. All values stay strings in
        /// ItemCSV.
        /// </summary>
        private static List<ItemCSV> ParseProductsCSV(string path)
        {
            List<ItemCSV> productsCSV = new();
            using var fileStream = new StreamReader(path);

            // Read headers
            fileStream.ReadLine();

            string line;
            while ((line = fileStream.ReadLine()) != null)
            {
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                productsCSV.Add(new ItemCSV()
                {
                    Name = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    DisplayName = CleanUpDoubleQuotesCSV(fields[1].Trim()),
                    CategoryName = CleanUpDoubleQuotesCSV(fields[2].Trim()),
                    UOMSymbol = fields[3].Trim(),
                    IsItemVariant = fields[4].Trim().ToUpper(),
                    BaseItemName = CleanUpDoubleQuotesCSV(fields[5].Trim()),
                    VariantGroupName1 = CleanUpDoubleQuotesCSV(fields[6].Trim()),
                    VariantOptionName1 = CleanUpDoubleQuotesCSV(fields[7].Trim()),
                    VariantGroupName2 = CleanUpDoubleQuotesCSV(fields[8].Trim()),
                    VariantOptionName2 = CleanUpDoubleQuotesCSV(fields[9].Trim()),
                    VariantGroupName3 = CleanUpDoubleQuotesCSV(fields[10].Trim()),
                    VariantOptionName3 = CleanUpDoubleQuotesCSV(fields[11].Trim()),
                    Description = CleanUpDoubleQuotesCSV(fields[12].Trim()),
                    SalesTaxName = fields[13].Trim(),
                    IsTaxInclusive = fields[14].Trim().ToUpper(),
                    RevenueAccountCode = fields[15].Trim(),
                    COGSAccountCode = fields[16].Trim(),
                    InventoryAccountCode = fields[17].Trim(),
                    SKU = fields[18].Trim(),
                    PreferredVendor = CleanUpDoubleQuotesCSV(fields[19].Trim()),
                    Cost = fields[20].Trim(),
                    Price = fields[21].Trim(),
                    IsTrackedInventoryItem = fields[22].Trim().ToUpper(),
                    IsPerishable = fields[23].Trim().ToUpper(),
                    ShelfLifeAlertDays = fields[24].Trim(),
                    SafetyStockLevel = fields[25].Trim(),
                    StockUnits = fields[26].Trim(),
                    IsActive = fields[27].Trim().ToUpper(),
                    IsAvailableInPOS = fields[28].Trim().ToUpper(),
                    IsAvailableInMenuLive = fields[29].Trim().ToUpper(),
                    Image = CleanUpDoubleQuotesCSV(fields[30].Trim())
                });
            }

            return productsCSV;
        }

        /// <summary>
        /// Creates ItemUnit recipe lines, each linking a parent item to an element item with a
        /// quantity. It then saves item changes in two more passes: sellable elements and their
        /// variants are marked usable as ingredients, and every parent item is marked as a normal
        /// composite.
        /// </summary>
        private async Task SeedRecipes()
        {
            try
            {
                // Load CSV
                List<ItemUnitCSV> itemUnitsCSV = ParseProductUnitsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_RECIPES.csv"));

                // Prepare objects
                List<ItemUnit> itemUnits = new();
                List<Item> updateIsUseAsIngredientList = new();
                foreach (var itemUnitCSV in itemUnitsCSV)
                {
                    // Both names must match exactly one existing item, otherwise Single throws and
                    // nothing from this method is saved.
                    Item item = _context.Items.Single(i => i.Name == itemUnitCSV.ItemName);
                    Item elementItem = _context.Items.Single(i => i.Name == itemUnitCSV.ElementItemName);
                    ItemUnit itemUnit = new()
                    {
                        Item = item,
                        ElementItem = elementItem,
                        Quantity = float.TryParse(itemUnitCSV.Quantity, CultureInfo.InvariantCulture, out float quantity) ? quantity : 0,
                        Note = itemUnitCSV.Note
                    };
                    itemUnits.Add(itemUnit);
                    // Only sellable elements need the flag set here, because the ingredient seed
                    // already sets IsUseAsIngredient on plain ingredients.
                    if (elementItem.IsSellable)
                    {
                        elementItem.IsUseAsIngredient = true;
                        updateIsUseAsIngredientList.Add(elementItem);
                        // Variants of a sellable element are flagged as well. This relies on
                        // BaseItemID, so the products must already have been saved, which means
                        // SeedProductsAsync has to run first.
                        List<Item> childItems = _context.Items.Where(e => e.BaseItemID == elementItem.ItemID).ToList();
                        // An element used in several recipe rows is added to the update list once
                        // per row. Its children are added again each time as well.
                        if (childItems.Count > 0)
                        {
                            foreach (Item childItem in childItems)
                            {
                                childItem.IsUseAsIngredient = true;
                                updateIsUseAsIngredientList.Add(childItem);
                            }
                        }
                    }
                }

                // Save
                _context.ItemUnits.AddRange(itemUnits);
                // Saves the recipe lines first. The flag changes on the element items are written
                // in the next pass.
                await _context.SaveChangesAsync();

                // Second pass
                if (updateIsUseAsIngredientList.Count > 0)
                {
                    // UpdateRange marks every collected item as modified so that the
                    // IsUseAsIngredient change is written.
                    _context.Items.UpdateRange(updateIsUseAsIngredientList);
                    await _context.SaveChangesAsync();
                }

                // Third pass
                var uniqueItems = itemUnitsCSV.Select(i => i.ItemName).Distinct();
                List<Item> modifiedItems = new();
                foreach (string itemName in uniqueItems)
                {
                    // Uses Single, so a parent name that matches no item, or more than one, throws
                    // after the recipe lines were already saved.
                    Item item = _context.Items.Where(i => i.Name == itemName).Single();
                    item.CompositeItemType = CompositeItemType.Normal;
                    modifiedItems.Add(item);
                }
                _context.Items.UpdateRange(modifiedItems);                
                await _context.SaveChangesAsync();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                throw;
            }
            System.Console.WriteLine("Seed Recipes Complete");
        }

        /// <summary>
        /// Expects four columns per line: parent item name, element item name, quantity and note.
        /// Quantity is only trimmed, and the seed step parses it.
        /// </summary>
        private static List<ItemUnitCSV> ParseProductUnitsCSV(string path)
        {
            List<ItemUnitCSV> itemUnitsCSV = new();
            using var fileStream = new StreamReader(path);

            // Read headers
            fileStream.ReadLine();

            string line;
            while ((line = fileStream.ReadLine()) != null)
            {
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                itemUnitsCSV.Add(new()
                {
                    ItemName = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    ElementItemName = CleanUpDoubleQuotesCSV(fields[1].Trim()),
                    Quantity = fields[2].Trim(),
                    Note = CleanUpDoubleQuotesCSV(fields[3].Trim())
                });
            }

            return itemUnitsCSV;
        }

        /// <summary>
        /// Expects 12 columns per line. UOMSymbol is not read from the file: every combo gets "EA".
        /// Combos have no cost, vendor, stock or inventory account columns, and the flag columns
        /// are upper-cased as in the product parser.
        /// </summary>
        private static List<ItemCSV> ParseCombosCSV(string path)
        {
            List<ItemCSV> combos = new();
            using var fileStream = new StreamReader(path);

            // Read headers
            fileStream.ReadLine();

            string line;
            while ((line = fileStream.ReadLine()) != null)
            {
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                combos.Add(new ItemCSV()
                {
                    Name = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    CategoryName = CleanUpDoubleQuotesCSV(fields[1].Trim()),
                    UOMSymbol = "EA",
                    SalesTaxName = fields[2].Trim(),
                    IsTaxInclusive = fields[3].Trim().ToUpper(),
                    RevenueAccountCode = fields[4].Trim(),
                    COGSAccountCode = fields[5].Trim(),
                    SKU = fields[6].Trim(),
                    Description = CleanUpDoubleQuotesCSV(fields[7].Trim()),
                    Price = fields[8].Trim(),
                    IsActive = fields[9].Trim().ToUpper(),
                    IsAvailableInPOS = fields[10].Trim().ToUpper(),
                    IsAvailableInMenuLive = fields[11].Trim().ToUpper()
                });
            }

            return combos;
        }

        /// <summary>
        /// This method will return all child categories based on selected category (based on first parameter)
        /// </summary>
        /// <param name="categoryName">Name of selected category</param>
        /// <param name="allCategories">List of all the categories in db</param>
        /// <param name="categories">List of child categories</param>
        /// <returns>[List of ItemCategories] containing child categories</returns>
        private static List<ItemCategory> GetAllChildCategories(string categoryName, List<ItemCategory> allCategories, List<ItemCategory> categories)
        {
            // Callers can pass null to start a new list. The same list is then passed down every
            // recursive call, so all levels append to one result.
            if (categories == null)
            {
                categories = new List<ItemCategory>();
            }

            // Looks the category up again by name in allCategories rather than using the child
            // object directly, so every name must occur exactly once there or Single throws.
            ItemCategory item = allCategories.Single(c => c.Name == categoryName);
            categories.Add(item);

            // Depth-first, with each parent added before its children. If A has sub-categories B
            // and C, and B has D, the result is [A, B, D, C]. A null sub-category collection is
            // treated as a leaf.
            if (item.ItemSubCategories != null)
            {
                foreach (ItemCategory itemCategory in item.ItemSubCategories)
                {
                    GetAllChildCategories(itemCategory.Name, allCategories, categories);
                }
            }
            return categories;
        }

        /// <summary>
        /// Joins three CSV files into ComboChoice graphs. Choice rows list a combo and a choice
        /// display name. Product rows add items to a choice, matched by combo name and display
        /// name. Variant rows add options to one of those items, matched by combo name, display
        /// name and item name.
        /// </summary>
        private async Task SeedComboChoices()
        {
            try
            {
                // Load CSV
                List<ComboChoiceCSV> comboChoicesCSV = ParseComboChoicesCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_COMBO_CHOICES.csv"));
                List<ComboChoiceItemCSV> comboChoicesProductsCSV = ParseComboChoiceProductsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_COMBO_CHOICES_PRODUCTS.csv"));
                List<ComboChoiceVariantOptionCSV> comboChoicesVariantOptionsCSV = ParseComboChoiceVariantOptionsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_COMBO_CHOICES_VARIANT_OPTIONS.csv"));

                // Prepare objects
                List<ComboChoice> comboChoices = new();
                foreach (var comboChoiceCSV in comboChoicesCSV)
                {
                    // The combo item must already exist under this exact name, otherwise Single
                    // throws.
                    Item combo = _context.Items.Single(i => i.Name == comboChoiceCSV.ItemName);

                    List<ComboChoiceItemCSV> comboItems = comboChoicesProductsCSV.Where(c => c.ComboProductName == comboChoiceCSV.ItemName && c.ComboChoiceDisplayName == comboChoiceCSV.DisplayName).ToList();
                    List<ComboChoiceItem> comboChoiceItems = new();

                    // A blank or non-integer quantity gives 1, not 0. "2" gives 2, and "" gives 1.
                    var quantity = int.TryParse(comboChoiceCSV.Quantity, out int q) ? q : 1;

                    foreach (var productInfo in comboItems)
                    {
                        List<ComboChoiceItemVariantOption> comboChoiceItemVariantOptions = new();

                        List<ComboChoiceVariantOptionCSV> variants = comboChoicesVariantOptionsCSV.Where(c => c.ComboProductName == comboChoiceCSV.ItemName &&
                                                                                                              c.ComboChoiceDisplayName == comboChoiceCSV.DisplayName &&
                                                                                                              c.ItemName == productInfo.ItemName).ToList();
                        foreach (var productVariant in variants)
                        {
                            ComboChoiceItemVariantOption comboChoiceItemVariantOption = new()
                            {
                                VariantOption = _context.VariantOptions.Single(o => o.Name == productVariant.VariantOption && o.VariantGroup.Name == productVariant.VariantGroup),
                                IsDefaultOption = !string.IsNullOrEmpty(productVariant.IsDefaultOption) && productVariant.IsDefaultOption == "YES",
                                LocationComboChoiceItemVariantOptions = new List<LocationComboChoiceItemVariantOption>
                                {
                                    new() { PriceAdd = decimal.TryParse(productVariant.PriceAdd, CultureInfo.InvariantCulture, out decimal variantPriceAdd) ? variantPriceAdd : 0 }
                                }
                            };
                            comboChoiceItemVariantOptions.Add(comboChoiceItemVariantOption);
                        }

                        // Each choice item gets a single LocationComboChoiceItem holding its
                        // PriceAdd, parsed with the invariant culture. For example, "1.50" gives
                        // 1.50.
                        ComboChoiceItem comboChoiceItem = new()
                        {
                            Item = _context.Items.Single(i => i.Name == productInfo.ItemName),
                            LocationComboChoiceItems = new List<LocationComboChoiceItem> {
                                new() { PriceAdd = decimal.TryParse(productInfo.PriceAdd, CultureInfo.InvariantCulture, out decimal priceAdd) ? priceAdd : 0 }
                            },
                            ComboChoiceItemVariantOptions = comboChoiceItemVariantOptions
                        };
                        comboChoiceItems.Add(comboChoiceItem);
                    }

                    // A choice with no matching product rows is dropped silently, so an empty
                    // choice is never saved.
                    if (comboChoiceItems.Count > 0)
                    {
                        ComboChoice comboChoice = new()
                        {
                            Item = combo,
                            DisplayName = comboChoiceCSV.DisplayName,
                            Type = comboChoiceCSV.Type == "FIXED PRODUCT" ? ComboChoiceType.FixedProduct : ComboChoiceType.OpenChoice,
                            Quantity = quantity,
                            ComboChoiceItems = comboChoiceItems
                        };
                        comboChoices.Add(comboChoice);
                    }
                }

                // All choices, with their items, variant options and location prices, are added as
                // one graph and saved in one call.
                _context.ComboChoices.AddRange(comboChoices);
                await _context.SaveChangesAsync();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                throw;
            }

            System.Console.WriteLine("Seed Combo Choices Complete");
        }

        /// <summary>
        /// Expects four columns per line: combo name, choice display name, type and quantity. Type
        /// is upper-cased for the comparison in SeedComboChoices.
        /// </summary>
        private static List<ComboChoiceCSV> ParseComboChoicesCSV(string path)
        {
            List<ComboChoiceCSV> comboChoicesCSV = new();
            using var fileStream = new StreamReader(path);

            // Read headers
            fileStream.ReadLine();

            string line;
            while ((line = fileStream.ReadLine()) != null)
            {
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                comboChoicesCSV.Add(new()
                {
                    ItemName = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    DisplayName = CleanUpDoubleQuotesCSV(fields[1].Trim()),
                    Type = fields[2].Trim().ToUpper(),
                    Quantity = fields[3].Trim()
                });
            }

            return comboChoicesCSV;
        }

        /// <summary>
        /// Expects four columns per line: combo name, choice display name, item name and the price
        /// added. The first three are the keys SeedComboChoices uses to match rows across the three
        /// files.
        /// </summary>
        private static List<ComboChoiceItemCSV> ParseComboChoiceProductsCSV(string path)
        {
            List<ComboChoiceItemCSV> comboChoicesProductsCSV = new();
            using var fileStream = new StreamReader(path);

            // Read headers
            fileStream.ReadLine();

            string line;
            while ((line = fileStream.ReadLine()) != null)
            {
                string[] fields = Regex.Split(line, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                comboChoicesProductsCSV.Add(new()
                {
                    ComboProductName = CleanUpDoubleQuotesCSV(fields[0].Trim()),
                    ComboChoiceDisplayName = CleanUpDoubleQuotesCSV(fields[1].Trim()),
                    ItemName = CleanUpDoubleQuotesCSV(fields[2].Trim()),
                    PriceAdd = fields[3].Trim()
                });
            }

            return comboChoicesProductsCSV;
        }
    }
}
