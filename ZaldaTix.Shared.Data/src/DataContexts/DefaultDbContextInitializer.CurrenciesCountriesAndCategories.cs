/*
 * Reads seed CSV files for currencies, countries and item categories, and seeds item categories
 * into the database through _context. The country parser takes a list of already parsed currencies
 * and links each country to the one whose Label equals its currency code. Item categories are
 * saved twice: the first save inserts every row with its tax link and accounts. The second save
 * reloads each row that names a parent, attaches the parent, and copies from it any tax link or
 * account the child lacks. Country and category lines are split with a quote-aware regex, while
 * currency lines have all quotes removed and are then split on every comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        /// <summary>
        /// There is no explicit header skip; any line whose first field is not an integer, such as
        /// a header row, is silently dropped. Columns 5 and 6 are never read, and a kept row with
        /// fewer than nine fields throws.
        /// </summary>
        private static List<Currency> ParseCurrenciesCSV(string path)
        {
            List<Currency> output = new();
            using var streamReader = new StreamReader(path);

            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                var splits = line.Replace("\"", "").Split(",");
                if (int.TryParse(splits[0], out var currencyId))
                {
                    string label = splits[1];
                    string symbol = splits[2];
                    // Rounding is parsed with the invariant culture, so "0.01" reads as 0.01
                    // whatever the machine's locale.
                    var rounding = double.Parse(splits[3], CultureInfo.InvariantCulture);
                    int decimals = int.Parse(splits[4]);
                    string name = splits[7];
                    string subLabel = splits[8];
                    var currency = new Currency
                    {
                        CurrencyID = currencyId,
                        Name = name,
                        Symbol = symbol,
                        Rounding = rounding,
                        Decimals = decimals,
                        Label = label,
                        SubLabel = subLabel
                    };
                    output.Add(currency);
                }
            }
            
            return output;
        }
        
        private static List<Country> ParseCountriesCSV(string path, List<Currency> currencies)
        {
            List<Country> output = new();
            using var streamReader = new StreamReader(path);
            // Discards the header row before the loop.
            streamReader.ReadLine();
            
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                // Splits only on commas followed by an even number of quotes up to the end of the
                // line. For a,"b,c",d the comma after a has two quotes after it and splits, while
                // the comma between b and c has one quote after it and does not split.
                var splits = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                var countryId = int.Parse(splits[0].Trim());
                string name = splits[1].Replace("\"", "").Trim();
                string code=splits[2].Replace("\"", "").Trim();
                string phoneCode = splits[3].Trim();
                string addressFormat = splits[4].Replace("\"", "").Trim();
                string currencyCode = splits[5].Replace("\"", "").Trim();

                var country = new Country
                {
                    CountryID = countryId,
                    Code = code,
                    Name = name,
                    PhoneCode = phoneCode,
                    AddressFormat = addressFormat,
                    Currency = currencies.SingleOrDefault(c=>c.Label == currencyCode)
                };
                output.Add(country);
            }
            
            return output;
        }

         private async Task SeedItemCategories()
        {
            try
            {
                // Category names must be unique, because the second pass finds rows with Single by
                // name.
                var itemCategoriesCSV = ParseItemCategoriesCSV(GetAbsoluteFilePath("./Seed_Data/Imports/IMPORT_CATEGORIES.csv"));

                List<ItemCategory> itemCategories = new();
                //create parents first
                foreach (var itemCategoryCSV in itemCategoriesCSV)
                {
                    // A tax name that matches nothing leaves tax null, so no
                    // LocationItemCategories entry is made. The child pass relies on this null to
                    // decide what to inherit.
                    var tax = _context.Taxes.SingleOrDefault(t=>t.Name==itemCategoryCSV.SalesTaxName);

                    var itemCategory = new ItemCategory
                    {
                        Name = itemCategoryCSV.Name,
                        Description =
                            !string.IsNullOrEmpty(itemCategoryCSV.Description) ? itemCategoryCSV.Description : null,
                        RevenueAccount =
                            _context.Accounts.SingleOrDefault(a => a.Code == itemCategoryCSV.RevenueAccountCode),
                        COGSAccount = _context.Accounts.SingleOrDefault(a => a.Code == itemCategoryCSV.COGSAccountCode),
                        InventoryAccount =
                            _context.Accounts.SingleOrDefault(a => a.Code == itemCategoryCSV.InventoryAccountCode),
                        LocationItemCategories = tax==null ? null : new List<LocationItemCategory>(){new LocationItemCategory{Tax = tax, IsTaxInclusive= (itemCategoryCSV.IsTaxInclusive =="YES" ? true : false)}}
                    };
                    itemCategories.Add(itemCategory);
                }
                _context.ItemCategories.AddRange(itemCategories);
                // This save must come first, because the second pass looks up both children and
                // parents in _context.ItemCategories.
                await _context.SaveChangesAsync();

                //then create children
                var childCategores = itemCategoriesCSV.Where(c => !string.IsNullOrEmpty(c.ParentCategoryName)).ToList();

                var categories = new List<ItemCategory>();
                foreach (var childItemCategoryCSV in childCategores)
                {
                    // childCSV keeps the raw IsTaxInclusive text, so a blank value can be told
                    // apart from NO when deciding what to inherit.
                    var childCSV = itemCategoriesCSV.Single(c => c.Name == childItemCategoryCSV.Name);
                    var itemCategory = _context.ItemCategories.Single(c =>
                        c.Name == childItemCategoryCSV.Name);
                    var parent = _context.ItemCategories.Single(c =>
                        c.Name == childItemCategoryCSV.ParentCategoryName);

                    // Rows are handled in CSV order. A parent that appears earlier as a child has
                    // already inherited from its own parent, so a grandchild can pick up values
                    // two levels up.
                    itemCategory.ParentCategory = parent;
                    
                    //if the child has no locationCategory, but parent has, then add full parent locationCategory (could be tax, and isTaxInclusive)
                    if (itemCategory.LocationItemCategories == null && parent.LocationItemCategories != null)
                    {
                        itemCategory.LocationItemCategories = new List<LocationItemCategory>()
                        {
                            new LocationItemCategory()
                            {
                                // Assumes the parent has exactly one location entry, which is what
                                // the first pass creates. For example, if the parent has tax T
                                // with inclusive true and the child's flag is blank, the child
                                // gets T with true; if the child's flag is NO, it gets T with
                                // false.
                                Tax = parent.LocationItemCategories.Single().Tax,
                                IsTaxInclusive = !string.IsNullOrEmpty(childCSV.IsTaxInclusive) ? childCSV.IsTaxInclusive == "YES" : parent.LocationItemCategories.Single().IsTaxInclusive
                            }
                        };
                    }
                    
                    // Each account is inherited separately, so a child can keep its own revenue
                    // account and still take the parent's COGS account.
                    if (itemCategory.RevenueAccount == null && parent.RevenueAccount!=null)
                    {
                        itemCategory.RevenueAccount = parent.RevenueAccount;
                    }

                    if (itemCategory.COGSAccount == null && parent.COGSAccount!= null)
                    {
                        itemCategory.COGSAccount = parent.COGSAccount;
                    }

                    if (itemCategory.InventoryAccount == null && parent.InventoryAccount!= null)
                    {
                        itemCategory.InventoryAccount = parent.InventoryAccount;
                    }

                    itemCategory.LastModifiedOn = DateTimeOffset.Now;
                    categories.Add(itemCategory);
                }
                _context.ItemCategories.UpdateRange(categories);
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so the completion message prints only
                // after both saves succeed.
                Console.WriteLine(e);
                throw;
            }
            Console.WriteLine("Seed Item Categories Complete");
        }

        private static string CleanUpDoubleQuotesCSV(string input)
        {
            // The pattern is not anchored, so any quoted run anywhere in the field counts. A field
            // with no pair of quotes, such as Drinks, is returned unchanged.
            if (!Regex.IsMatch(input, "\"([^\"\"]|\"\")*\""))
            {
                return input;
            }
            
            // Strips one outer quote from each end and turns each doubled quote into one, so "a
            // ""b""" becomes a "b".
            var start = input.StartsWith('"') ? 1 : 0;
            return input.Substring(start, input.Length - start - (input.EndsWith('"') ? 1 : 0)).Replace("\"\"","\"");
        }

        /// <summary>
        /// Skips one header row. A line with fewer than eight fields throws when an index is read.
        /// </summary>
        private static List<ItemCategoryCSV> ParseItemCategoriesCSV(string path)
        {
            List<ItemCategoryCSV> output = new();
            using var streamReader = new StreamReader(path);
            streamReader.ReadLine();

            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                //need to be careful with splitting csv strings on commas. If a commas appears within quotes, we don't split on it
                var splits = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                
                // Only the three free-text fields go through CSV quote cleanup. Tax and account
                // fields are only trimmed, and IsTaxInclusive is upper-cased so the seeder can
                // compare it with YES.
                output.Add(new ItemCategoryCSV
                {
                    Name = CleanUpDoubleQuotesCSV(splits[0].Trim()),
                    ParentCategoryName = CleanUpDoubleQuotesCSV(splits[1].Trim()),
                    Description = CleanUpDoubleQuotesCSV(splits[2].Trim()),
                    SalesTaxName = splits[3].Trim(),
                    IsTaxInclusive = splits[4].Trim().ToUpper(),
                    RevenueAccountCode = splits[5].Trim(),
                    COGSAccountCode = splits[6].Trim(),
                    InventoryAccountCode = splits[7].Trim()
                });
                
            }

            return output;
        }
    }
}
