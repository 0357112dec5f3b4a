/*
 * Seeds modifier data into the database from CSV files under Seed_Data/Imports, as one part of the
 * partial DefaultDbContextInitializer. Each Seed method reads its file through a matching Parse
 * method, which skips the header row and splits every later line into a row object that holds only
 * strings. The Seed method then resolves the names in each row to existing entities with Single,
 * builds new entities and saves them through _context. Modifier groups and their options have to
 * be seeded before the product, category, variant-option and option-level links, because all of
 * those look groups and options up by name. Each Seed method prints any exception to the console
 * and rethrows it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using ZaldaTix.Shared.Logging;

#nullable enable

namespace ZaldaTix.Shared.Data.DataContexts {
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer {
        /// <summary>
        /// Reads the combo-choice variant-option CSV into rows. Each line needs at least seven
        /// columns, in the order combo product, combo choice display name, item, variant group,
        /// variant option, default flag and price add; with fewer, indexing values throws
        /// IndexOutOfRangeException. Text columns go through CleanUpDoubleQuotesCSV, the default
        /// flag is upper-cased, and the price stays an unparsed string.
        /// </summary>
        private static List<ComboChoiceVariantOptionCSV> ParseComboChoiceVariantOptionsCSV(string path) {
            var result = new List<ComboChoiceVariantOptionCSV>();

            // For an empty file the header ReadLine returns null, the loop never runs, and the
            // method returns an empty list.
            using (var reader = new StreamReader(path)) {
                // Skip column header
                reader.ReadLine();

                string? line;
                // Read till end
                while ((line = reader.ReadLine()) != null) {
                    // The lookahead matches a comma only when it is followed by an even number of
                    // double quotes up to the end of the line, which means the comma is outside
                    // any quoted field. For example, a,"b,c",d splits into a, "b,c" and d, and the
                    // middle value keeps its quotes. Regex.Split keeps empty fields, so a,,b gives
                    // three values with a blank middle.
                    var values = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    result.Add(new ComboChoiceVariantOptionCSV
                    {
                        ComboProductName = CleanUpDoubleQuotesCSV(values[0].Trim()),
                        ComboChoiceDisplayName = CleanUpDoubleQuotesCSV(values[1].Trim()),
                        ItemName = CleanUpDoubleQuotesCSV(values[2].Trim()),
                        VariantGroup = CleanUpDoubleQuotesCSV(values[3].Trim()),
                        VariantOption = CleanUpDoubleQuotesCSV(values[4].Trim()),
                        IsDefaultOption = values[5].Trim().ToUpper(),
                        PriceAdd = values[6].Trim()
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Builds modifier groups, their sub-groups and their options from
        /// IMPORT_MODIFIER_GROUPS.csv. Each row is one option, and the group-level columns repeat
        /// on every row of its group. Groups are saved first so that the option pass can load them
        /// back by name. Options are saved next, and items flagged as modifiers are saved last.
        /// </summary>
        private async Task SeedModifierGroups() {
            try {
                var modifiersCSV = ParseModifierGroupsCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_MODIFIER_GROUPS.csv"));
                var modifierGroups = new List<Data.Models.ModifierGroup>();
                // Collects every item whose IsUseAsModifier is set during the option pass. An item
                // used by several groups is added once for each use.
                var updateIsUseAsModifierList = new List<Item>();

                // Also reset to 0 at the start of each group in the option pass.
                int sortNumber = 0;

                // This is a deferred query over the parsed rows. The option loop enumerates it
                // again, so both passes see one entry per distinct group name.
                var modifierGroupNames = modifiersCSV.Select(g => g.ModifierGroupName).Distinct();
                foreach (var modifierGroupName in modifierGroupNames) {
                    // The option type comes from the group's first row only, and later rows with a
                    // different value are ignored. Because the parser upper-cases it, only ITEM
                    // selects the Item type; any other value, blank included, gives Option.
                    var modifierGroupOptionType = modifiersCSV.Where(g => g.ModifierGroupName == modifierGroupName).Select(g => g.ModifierGroupOptionType).First().ToString();
                    // Blank sub-group names are excluded, so rows without one belong directly to
                    // the group. A name repeated across rows yields a single sub-group.
                    var subGroupNames = modifiersCSV.Where(g => g.ModifierGroupName == modifierGroupName && g.SubGroupName != "").Select(g => g.SubGroupName).Distinct();

                    var subModifierGroups = new List<SubModifierGroup>();
                    foreach (string subModifierGroupName in subGroupNames) {
                        var subModifierGroup = new SubModifierGroup {
                            Name = subModifierGroupName
                        };

                        subModifierGroups.Add(subModifierGroup);
                    }

                    var modifierGroup = new Data.Models.ModifierGroup {
                        Name = modifierGroupName,
                        OptionType = modifierGroupOptionType == "ITEM" ? ModifierGroupOptionType.Item : ModifierGroupOptionType.Option,
                        SubGroups = subModifierGroups
                    };

                    modifierGroups.Add(modifierGroup);
                }

                // Saving here gives the groups and sub-groups database rows before the option pass
                // queries for them. The Single lookups below query the database, so they would not
                // see entities that were only added and never saved.
                _context.ModifierGroups.AddRange(modifierGroups);
                await _context.SaveChangesAsync();

                var modifierOptions = new List<ModifierOption>();
                foreach (var modifierGroupName in modifierGroupNames) {
                    // Every new modifier group starts on sortNumber 0
                    sortNumber = 0;

                    // Single throws when the name matches no group or more than one, so group
                    // names must be unique in the table, including any rows that existed before
                    // seeding.
                    var modifierGroup = _context.ModifierGroups.Single(g => g.Name == modifierGroupName);

                    // Rows are taken in file order, so the sort order follows the CSV within each
                    // group. A group with rows A, B and C gets 1, 2 and 3.
                    foreach (var modifierOptionCSV in modifiersCSV.Where(g => g.ModifierGroupName == modifierGroupName).ToList()) {
                        // A non-blank sub-group name must match a sub-group saved above for this
                        // same group. A blank name leaves the option directly under the group.
                        SubModifierGroup? subModifierGroup = modifierOptionCSV.SubGroupName != "" ? _context.SubModifierGroups.Single(s => s.ModifierGroup == modifierGroup && s.Name == modifierOptionCSV.SubGroupName) : null;

                        // The counter is incremented before use, so numbering in each group starts
                        // at 1.
                        sortNumber++;
                        Item? modifierOptionItem = null;
                        string? modifierOptionName = null;
                        if (modifierGroup.OptionType == ModifierGroupOptionType.Item) {
                            // For Item groups the option name column holds an item name, which
                            // must match exactly one item. The display name column is optional,
                            // and a blank value stores null.
                            modifierOptionItem = _context.Items.Single(i => i.Name == modifierOptionCSV.ModifierOptionName);
                            modifierOptionName = !string.IsNullOrEmpty(modifierOptionCSV.ModifierOptionDisplayName) ? modifierOptionCSV.ModifierOptionDisplayName : null;

                            // Only sellable items are flagged as usable modifiers, together with
                            // every item whose BaseItemID points at this item. A non-sellable item
                            // is still linked as the option but is left unflagged.
                            if (modifierOptionItem.IsSellable) {
                                modifierOptionItem.IsUseAsModifier = true;
                                updateIsUseAsModifierList.Add(modifierOptionItem);

                                // Child items are found with a separate query for each flagged
                                // item.
                                var modifierOptionItemChildren = _context.Items.Where(e => e.BaseItemID == modifierOptionItem.ItemID).ToList();
                                if (modifierOptionItemChildren.Count > 0) {
                                    foreach (var optionItem in modifierOptionItemChildren) {
                                        optionItem.IsUseAsModifier = true;
                                        updateIsUseAsModifierList.Add(optionItem);
                                    }
                                }
                            }
                        } else {
                            // For Option groups the option name itself becomes the display name.
                            // SeedModifierOptionModifiers later finds these options by that
                            // DisplayName.
                            modifierOptionName = modifierOptionCSV.ModifierOptionName;
                        }

                        // Only DEDUCT gives Subtractive; anything else, blank included, gives
                        // Additive. Quantity is parsed with the invariant culture, so "0.5" reads
                        // as 0.5 whatever the machine locale, and a blank or unparsable value
                        // becomes 0. IsDefaultOption is true only for YES.
                        var modifierOption = new ModifierOption {
                            ModifierGroup = modifierGroup,
                            SubModifierGroup = subModifierGroup,
                            Type = modifierOptionCSV.ModifierOptionType == "DEDUCT" ? ModifierOptionType.Subtractive : ModifierOptionType.Additive,
                            DisplayName = modifierOptionName,
                            Item = modifierOptionItem,
                            Quantity = float.TryParse(modifierOptionCSV.Quantity, CultureInfo.InvariantCulture, out var quantity) ? quantity : 0,
                            IsDefaultOption = (!string.IsNullOrEmpty(modifierOptionCSV.IsDefaultOption) && modifierOptionCSV.IsDefaultOption == "YES") ? true : false,
                            SortNumber = sortNumber,
                            LocationModifierOptions = new List<LocationModifierOption>() {
                                new LocationModifierOption {
                                    // Each option gets exactly one location entry. A PriceAdd of
                                    // "1.25" becomes 1.25m, a blank or invalid value becomes 0,
                                    // and the entry starts available for selection.
                                    PriceAdd = decimal.TryParse(modifierOptionCSV.PriceAdd, CultureInfo.InvariantCulture, out var priceAdd) ? priceAdd : decimal.Zero,
                                    IsAvailableForSelection = true
                                }
                            }
                        };
                        modifierOptions.Add(modifierOption);
                    }
                }

                // Options are added in one batch after every group has been processed, so a failed
                // Single lookup on any row means none of the options are added.
                _context.ModifierOptions.AddRange(modifierOptions);
                await _context.SaveChangesAsync();

                // A separate save persists the IsUseAsModifier flags set above. The count check
                // skips that save when no sellable item was used.
                if (updateIsUseAsModifierList.Count > 0) {
                    _context.Items.UpdateRange(updateIsUseAsModifierList);
                    await _context.SaveChangesAsync();
                }
            } catch (System.Exception e) {
                // The exception is printed and then rethrown with its original stack, so the
                // completion message below prints only when every step succeeded.
                System.Console.Out.WriteLine(e);
                throw;
            }

            System.Console.Out.WriteLine("Seed Modifier Groups Complete");
        }

        /// <summary>
        /// Reads the modifier-group CSV. Each line needs nine columns: group name, group option
        /// type, sub-group, option type, option name, display name, quantity, price add and default
        /// flag. The flag and type columns are upper-cased, so the later comparisons with ITEM,
        /// DEDUCT and YES accept any letter case. Quantity and price stay strings for the seeder to
        /// parse.
        /// </summary>
        private static List<ModifierGroupCSV> ParseModifierGroupsCSV(string path) {
            var result = new List<ModifierGroupCSV>();

            using (var reader = new StreamReader(path)) {
                // Skip column header
                reader.ReadLine();

                string? line;
                // Read till end
                while ((line = reader.ReadLine()) != null) {
                    var values = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    result.Add(new ModifierGroupCSV
                    {
                        ModifierGroupName = CleanUpDoubleQuotesCSV(values[0].Trim()),
                        ModifierGroupOptionType = values[1].Trim().ToUpper(),
                        SubGroupName = CleanUpDoubleQuotesCSV(values[2].Trim()),
                        ModifierOptionType = values[3].Trim().ToUpper(),
                        ModifierOptionName = CleanUpDoubleQuotesCSV(values[4].Trim()),
                        ModifierOptionDisplayName = CleanUpDoubleQuotesCSV(values[5].Trim()),
                        Quantity = values[6].Trim(),
                        PriceAdd = values[7].Trim(),
                        IsDefaultOption = values[8].Trim().ToUpper()
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Links modifier groups to items from IMPORT_PRODUCT_MODIFIERS.csv and adds one
        /// ItemModifier per row, so a repeated row adds a repeated link. Both the item and the
        /// group are resolved by exact name with Single, which throws when either is missing or
        /// ambiguous. Items and modifier groups must therefore already be seeded.
        /// </summary>
        private async Task SeedProductModifiers() {
            try {
                var productModifiersCSV = ParseProductModifiersCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_PRODUCT_MODIFIERS.csv"));
                var productModifiers = new List<ItemModifier>();

                foreach (var productModifierCSV in productModifiersCSV) {
                    var item = _context.Items.Single(i => i.Name == productModifierCSV.ItemName);
                    var modifierGroup = _context.ModifierGroups.Single(mg => mg.Name == productModifierCSV.ModifierGroupName);

                    // These flag rules are shared by the category, variant-option and option-level
                    // seeders. IsRequired is true only for YES. HasAssociatedCost and IsActive are
                    // true when blank or YES and false for any other value. The min and max counts
                    // parse with the current culture and fall back to 0. For example, a row with
                    // blank, 1, 3, NO and blank gives not required, 1 to 3 options, no cost and
                    // active.
                    var productModifier = new ItemModifier {
                        Item = item,
                        ModifierGroup = modifierGroup,
                        DisplayName = !string.IsNullOrEmpty(productModifierCSV.ModifierGroupDisplayName) ? productModifierCSV.ModifierGroupDisplayName : null,
                        IsRequired = productModifierCSV.IsRequired == "YES" ? true : false,
                        HasAssociatedCost = string.IsNullOrEmpty(productModifierCSV.HasAssociatedCost) || productModifierCSV.HasAssociatedCost == "YES" ? true : false,
                        MinSelectedOptions = int.TryParse(productModifierCSV.MinSelectedOptions, out var minSelectedOptions) ? minSelectedOptions : 0,
                        MaxSelectedOptions = int.TryParse(productModifierCSV.MaxSelectedOptions, out var maxSelectedOptions) ? maxSelectedOptions : 0,
                        IsActive = string.IsNullOrEmpty(productModifierCSV.IsActive) || productModifierCSV.IsActive == "YES" ? true : false
                    };
                    productModifiers.Add(productModifier);
                }

                // All links are added in one batch, so a lookup failure on any row means none of
                // them are added.
                _context.ItemModifiers.AddRange(productModifiers);
                await _context.SaveChangesAsync();
            } catch (System.Exception e) {
                System.Console.Out.WriteLine(e);
                throw;
            }

            System.Console.Out.WriteLine("Seed Product Modifiers Complete");
        }

        /// <summary>
        /// Reads the product-modifier CSV. Each line needs eight columns: item name, group name,
        /// group display name, required, min, max, associated cost and active. The flags are
        /// upper-cased, and the counts stay strings.
        /// </summary>
        private static List<ItemModifierCSV> ParseProductModifiersCSV(string path) {
            var result = new List<ItemModifierCSV>();

            using (var reader = new StreamReader(path)) {
                // Skip column header
                reader.ReadLine();

                string? line;
                // Read till end
                while ((line = reader.ReadLine()) != null) {
                    var values = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    result.Add(new ItemModifierCSV
                    {
                        ItemName = CleanUpDoubleQuotesCSV(values[0].Trim()),
                        ModifierGroupName = CleanUpDoubleQuotesCSV(values[1].Trim()),
                        ModifierGroupDisplayName = CleanUpDoubleQuotesCSV(values[2].Trim()),
                        IsRequired = values[3].Trim().ToUpper(),
                        MinSelectedOptions = values[4].Trim(),
                        MaxSelectedOptions = values[5].Trim(),
                        HasAssociatedCost = values[6].Trim().ToUpper(),
                        IsActive = values[7].Trim().ToUpper()
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same pattern as SeedProductModifiers but attaches groups to item categories.
        /// Each category is found by exact name with Single, so category names must be unique and
        /// already seeded.
        /// </summary>
        private async Task SeedCategoryModifiers() {
            try {
                var categoryModifiersCSV = ParseCategoryModifiersCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_CATEGORY_MODIFIERS.csv"));
                var categoryModifiers = new List<ItemCategoryModifier>();

                foreach (var categoryModifierCSV in categoryModifiersCSV) {
                    var itemCategory = _context.ItemCategories.Single(i => i.Name == categoryModifierCSV.CategoryName);
                    var modifierGroup = _context.ModifierGroups.Single(mg => mg.Name == categoryModifierCSV.ModifierGroupName);

                    var categoryModifier = new ItemCategoryModifier {
                        ItemCategory = itemCategory,
                        ModifierGroup = modifierGroup,
                        DisplayName = !string.IsNullOrEmpty(categoryModifierCSV.ModifierGroupDisplayName) ? categoryModifierCSV.ModifierGroupDisplayName : null,
                        IsRequired = categoryModifierCSV.IsRequired == "YES" ? true : false,
                        HasAssociatedCost = string.IsNullOrEmpty(categoryModifierCSV.HasAssociatedCost) || categoryModifierCSV.HasAssociatedCost == "YES" ? true : false,
                        MinSelectedOptions = int.TryParse(categoryModifierCSV.MinSelectedOptions, out var minSelectedOptions) ? minSelectedOptions : 0,
                        MaxSelectedOptions = int.TryParse(categoryModifierCSV.MaxSelectedOptions, out var maxSelectedOptions) ? maxSelectedOptions : 0,
                        IsActive = string.IsNullOrEmpty(categoryModifierCSV.IsActive) || categoryModifierCSV.IsActive == "YES" ? true : false
                    };

                    categoryModifiers.Add(categoryModifier);
                }

                _context.ItemCategoryModifiers.AddRange(categoryModifiers);
                await _context.SaveChangesAsync();
            } catch (System.Exception e) {
                System.Console.Out.WriteLine(e);
                throw;
            }

            System.Console.Out.WriteLine("Seed Category Modifiers Complete");
        }

        /// <summary>
        /// Reads the category-modifier CSV. It has the same eight-column layout as the
        /// product-modifier file, except that the first column is a category name.
        /// </summary>
        private static List<CategoryModifierCSV> ParseCategoryModifiersCSV(string path) {
            var result = new List<CategoryModifierCSV>();

            using (var reader = new StreamReader(path)) {
                // Skip column header
                reader.ReadLine();

                string? line;
                // Read till end
                while ((line = reader.ReadLine()) != null) {
                    var values = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    result.Add(new CategoryModifierCSV
                    {
                        CategoryName = CleanUpDoubleQuotesCSV(values[0].Trim()),
                        ModifierGroupName = CleanUpDoubleQuotesCSV(values[1].Trim()),
                        ModifierGroupDisplayName = CleanUpDoubleQuotesCSV(values[2].Trim()),
                        IsRequired = values[3].Trim().ToUpper(),
                        MinSelectedOptions = values[4].Trim(),
                        MaxSelectedOptions = values[5].Trim(),
                        HasAssociatedCost = values[6].Trim().ToUpper(),
                        IsActive = values[7].Trim().ToUpper()
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Attaches modifier groups to variant options from IMPORT_VARIANT_OPTION_MODIFIERS.csv,
        /// applying the shared flag and count rules.
        /// </summary>
        private async Task SeedVariantOptionModifiers() {
            try {
                var variantOptionModifiersCSV = ParseVariantOptionModifiersCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_VARIANT_OPTION_MODIFIERS.csv"));
                var variantOptionModifiers = new List<VariantOptionModifier>();

                foreach (var variantOptionModifierCSV in variantOptionModifiersCSV) {
                    // An option is matched on both its own name and its variant group's name. The
                    // same option name can therefore appear in several variant groups, as long as
                    // each pair is unique. The null-forgiving operator only silences the
                    // nullability warning and does not change the query.
                    var variantOption = _context.VariantOptions.Single(i => i.Name == variantOptionModifierCSV.VariantOptionName && i.VariantGroup!.Name == variantOptionModifierCSV.VariantGroupName);
                    var modifierGroup = _context.ModifierGroups.Single(mg => mg.Name == variantOptionModifierCSV.ModifierGroupName);

                    var variantOptionModifier = new VariantOptionModifier {
                        VariantOption = variantOption,
                        ModifierGroup = modifierGroup,
                        DisplayName = !string.IsNullOrEmpty(variantOptionModifierCSV.ModifierGroupDisplayName) ? variantOptionModifierCSV.ModifierGroupDisplayName : null,
                        IsRequired = variantOptionModifierCSV.IsRequired == "YES" ? true : false,
                        HasAssociatedCost = string.IsNullOrEmpty(variantOptionModifierCSV.HasAssociatedCost) || variantOptionModifierCSV.HasAssociatedCost == "YES" ? true : false,
                        MinSelectedOptions = int.TryParse(variantOptionModifierCSV.MinSelectedOptions, out var minSelectedOptions) ? minSelectedOptions : 0,
                        MaxSelectedOptions = int.TryParse(variantOptionModifierCSV.MaxSelectedOptions, out var maxSelectedOptions) ? maxSelectedOptions : 0,
                        IsActive = string.IsNullOrEmpty(variantOptionModifierCSV.IsActive) || variantOptionModifierCSV.IsActive == "YES" ? true : false
                    };

                    variantOptionModifiers.Add(variantOptionModifier);
                }

                _context.VariantOptionModifiers.AddRange(variantOptionModifiers);
                await _context.SaveChangesAsync();
            } catch (System.Exception e) {
                System.Console.Out.WriteLine(e);
                throw;
            }

            System.Console.Out.WriteLine("Seed Variant Option Modifiers Complete");
        }

        /// <summary>
        /// Attaches a modifier group to one modifier option, so that choosing that option can bring
        /// up a further group. The parent option is located within its own group first, and the
        /// attached group is then found separately by name.
        /// </summary>
        private async Task SeedModifierOptionModifiers() {
            try {
                var modifierOptionModifiersCSV = ParseModifierOptionModifiersCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_MODIFIER_OPTION_MODIFIERS.csv"));
                var modifierOptionModifiers = new List<ModifierOptionModifier>();

                foreach (var modifierOptionModifierCSV in modifierOptionModifiersCSV) {
                    var modifierGroup = _context.ModifierGroups.Single(g => g.Name == modifierOptionModifierCSV.ModifierGroupName);
                    ModifierOption modifierOption;
                    // Options in Option groups were seeded with the option name as DisplayName, so
                    // the CSV text is matched against that field, scoped to the parent group.
                    if (modifierGroup.OptionType == ModifierGroupOptionType.Option) {
                        modifierOption = _context.ModifierOptions.Single(i => i.DisplayName == modifierOptionModifierCSV.ModifierOption && i.ModifierGroup == modifierGroup);
                    } else {
                        // For Item groups the text is first treated as an item name.
                        // SingleOrDefault returns null when no item has that name, but it still
                        // throws when several do.
                        var modifierOptionItem = _context.Items.SingleOrDefault(i => i.Name == modifierOptionModifierCSV.ModifierOption);
                        if (modifierOptionItem != null) {
                            modifierOption = _context.ModifierOptions.Single(i => i.Item == modifierOptionItem && i.ModifierGroup == modifierGroup);
                        } else {
                            // When no item has that name, the text is matched against DisplayName
                            // instead. This finds an Item option only if it was seeded with that
                            // exact display name.
                            modifierOption = _context.ModifierOptions.Single(i => i.DisplayName == modifierOptionModifierCSV.ModifierOption && i.ModifierGroup == modifierGroup);
                        }
                    }

                    var optionModifierGroup = _context.ModifierGroups.Single(mg => mg.Name == modifierOptionModifierCSV.OptionModifierGroupName);

                    var modifierOptionModifier = new ModifierOptionModifier {
                        ModifierOption = modifierOption,
                        OptionModifierGroup = optionModifierGroup,
                        DisplayName = !string.IsNullOrEmpty(modifierOptionModifierCSV.OptionModifierGroupDisplayName) ? modifierOptionModifierCSV.OptionModifierGroupDisplayName : null,
                        IsRequired = modifierOptionModifierCSV.IsRequired == "YES" ? true : false,
                        HasAssociatedCost = string.IsNullOrEmpty(modifierOptionModifierCSV.HasAssociatedCost) || modifierOptionModifierCSV.HasAssociatedCost == "YES" ? true : false,
                        MinSelectedOptions = int.TryParse(modifierOptionModifierCSV.MinSelectedOptions, out var minSelectedOptions) ? minSelectedOptions : 0,
                        MaxSelectedOptions = int.TryParse(modifierOptionModifierCSV.MaxSelectedOptions, out var maxSelectedOptions) ? maxSelectedOptions : 0,
                        IsActive = string.IsNullOrEmpty(modifierOptionModifierCSV.IsActive) || modifierOptionModifierCSV.IsActive == "YES" ? true : false
                    };

                    modifierOptionModifiers.Add(modifierOptionModifier);
                }

                _context.ModifierOptionModifiers.AddRange(modifierOptionModifiers);
                await _context.SaveChangesAsync();
            } catch (System.Exception e) {
                System.Console.Out.WriteLine(e);
                throw;
            }

            System.Console.Out.WriteLine("Seed Variant Option Modifiers Complete");
        }

        /// <summary>
        /// Reads the variant-option-modifier CSV. Each line needs nine columns: variant group,
        /// variant option, modifier group, group display name, required, min, max, associated cost
        /// and active.
        /// </summary>
        private static List<VariantOptionModifierCSV> ParseVariantOptionModifiersCSV(string path) {
            var result = new List<VariantOptionModifierCSV>();

            using (var reader = new StreamReader(path)) {
                // Skip column header
                reader.ReadLine();

                string? line;
                // Read till end
                while ((line = reader.ReadLine()) != null) {
                    var values = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    result.Add(new VariantOptionModifierCSV
                    {
                        VariantGroupName = CleanUpDoubleQuotesCSV(values[0].Trim()),
                        VariantOptionName = CleanUpDoubleQuotesCSV(values[1].Trim()),
                        ModifierGroupName = CleanUpDoubleQuotesCSV(values[2].Trim()),
                        ModifierGroupDisplayName = CleanUpDoubleQuotesCSV(values[3].Trim()),
                        IsRequired = values[4].Trim().ToUpper(),
                        MinSelectedOptions = values[5].Trim(),
                        MaxSelectedOptions = values[6].Trim(),
                        HasAssociatedCost = values[7].Trim().ToUpper(),
                        IsActive = values[8].Trim().ToUpper()
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the option-level modifier CSV. Each line needs nine columns: parent group, parent
        /// option (an item name or a display name), attached group, attached group display name,
        /// required, min, max, associated cost and active.
        /// </summary>
        private static List<ModifierOptionModifierCSV> ParseModifierOptionModifiersCSV(string path) {
            var result = new List<ModifierOptionModifierCSV>();

            using (var reader = new StreamReader(path)) {
                // Skip column header
                reader.ReadLine();

                string? line;
                // Read till end
                while ((line = reader.ReadLine()) != null) {
                    var values = System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    result.Add(new ModifierOptionModifierCSV
                    {
                        ModifierGroupName = CleanUpDoubleQuotesCSV(values[0].Trim()),
                        ModifierOption = CleanUpDoubleQuotesCSV(values[1].Trim()),
                        OptionModifierGroupName = CleanUpDoubleQuotesCSV(values[2].Trim()),
                        OptionModifierGroupDisplayName = CleanUpDoubleQuotesCSV(values[3].Trim()),
                        IsRequired = values[4].Trim().ToUpper(),
                        MinSelectedOptions = values[5].Trim(),
                        MaxSelectedOptions = values[6].Trim(),
                        HasAssociatedCost = values[7].Trim().ToUpper(),
                        IsActive = values[8].Trim().ToUpper()
                    });
                }
            }

            return result;
        }
    }
}
