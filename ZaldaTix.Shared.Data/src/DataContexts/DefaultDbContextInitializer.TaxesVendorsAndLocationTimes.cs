/*
 * Seeds reference and test data through the shared `_context` (an Entity Framework Core context)
 * and parses CSV files into module entities. The seeded data is a combined sales tax with three
 * component taxes, three vendors with US billing addresses, location opening-hour periods, one
 * location fulfillment row per order fulfillment type, and two kitchen monitor clients. Each seed
 * method builds its entities in memory, adds them and calls `SaveChangesAsync`, so later methods
 * can query what earlier ones wrote. `SeedLocationTimeInformation` needs the single standard
 * period from `SeedStandardLocationTimePeriod`, and `SeedVendors` needs exactly one country with
 * code "US". The CSV parsers are meant to be chained: categories feed modules, and modules feed
 * module actions, which link to each other by name or code.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Module = ZaldaTix.Shared.Data.Models.Module;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        /// <summary>
        /// Resolves `relativeFilePath` against the directory that holds the executing assembly. For
        /// example, an assembly at /app/bin/Data.dll with "Seed/a.csv" gives /app/bin/Seed/a.csv.
        /// With `fullPath` set, `Path.GetFullPath` collapses ".." segments, so "../a.csv" becomes
        /// /app/a.csv. An absolute `relativeFilePath` makes `Path.Combine` return it unchanged.
        /// </summary>
        private string GetAbsoluteFilePath(string relativeFilePath, bool fullPath = false)
        {
            string codeBase = Assembly.GetExecutingAssembly().Location;
            string codebasepath = Path.GetDirectoryName(codeBase);
            string filepath = Path.Combine(codebasepath, relativeFilePath);
            if (fullPath) filepath = Path.GetFullPath(filepath);

            return filepath;
        }

        /// <summary>
        /// Reads a file located relative to the assembly folder and returns null instead of
        /// throwing, so callers must check for null before using the bytes.
        /// </summary>
        private byte[] TryReadAllBytes(string path)
        {
            var filepath = GetAbsoluteFilePath(path, true);

            // Every exception from the read becomes a null return, whether the file is missing,
            // access is denied or the path is invalid. The console message is the same in all of
            // these cases.
            try
            {
                var returnBytes = File.ReadAllBytes(filepath);
                Console.WriteLine("Loadfile from " + filepath);
                return returnBytes;

            }
            catch
            {
                Console.WriteLine("Can not find the file on this path " + filepath);
                return null;

            }
        }

        /// <summary>
        /// Adds one combined sales tax whose Rate of 8.31 equals the sum of its three single
        /// components: 2.9 + 4.31 + 1.1 = 8.31. Only the components are marked `IsTaxComponent`.
        /// </summary>
        private async Task SeedTaxes()
        {
            //Add tax info
            Tax salesTax = new Tax
            {
                Name = "Sales Tax",
                IsTaxComponent = false,
                TaxType = TaxType.Combined,
                TaxCalculationType = TaxCalculationType.Normal,
                Rate = 8.31M,
                TaxComponents = new List<Tax>
                {
                    new Tax
                    {
                        Name = "State Tax",
                        IsTaxComponent = true,
                        TaxType = TaxType.Single,
                        TaxCalculationType = TaxCalculationType.Normal,
                        Rate = 2.9M
                    },
                    new Tax
                    {
                        Name = "City Tax",
                        IsTaxComponent = true,
                        TaxType = TaxType.Single,
                        TaxCalculationType = TaxCalculationType.Normal,
                        Rate = 4.31M
                    },
                    new Tax
                    {
                        Name = "District Tax",
                        IsTaxComponent = true,
                        TaxType = TaxType.Single,
                        TaxCalculationType = TaxCalculationType.Normal,
                        Rate = 1.1M
                    }
                }
            };

            // `AddAsync` tracks the whole object graph, so the three component taxes in
            // `TaxComponents` are inserted together with the parent by the following save.
            await _context.Taxes.AddAsync(salesTax);

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Adds three active vendors, each with one billing address located in the United States.
        /// </summary>
        private async Task SeedVendors()
        {
            var vendors = new List<Vendor>
            {
                new Vendor
                {
                    Name = "Walmart (Denver, CO)",
                    IsActive = true,
                    VendorAddresses = new List<VendorAddress>
                    {
                        new VendorAddress
                        {
                            // Each `Countries.Single` lookup runs its own query, three in total.
                            // It throws if no country has code "US" or if more than one does, so
                            // countries must be seeded before this method runs.
                            Address = new Address
                            {
                                AddressEntityType = AddressEntityType.Vendor,
                                AddressType = AddressType.Billing,
                                AddressLine1 = "5957 W 44th Ave",
                                City = "Denver",
                                Province = "Colorado", 
                                PostalCode = "80212",
                                Country = _context.Countries.Single(c => c.Code == "US")

                            }
                        }
                    }
                },
                new Vendor
                {
                    Name = "Sprouts Farmers Market",
                    IsActive = true,
                    VendorAddresses = new List<VendorAddress>
                    {
                        new VendorAddress
                        {
                            Address = new Address
                            {
                                AddressEntityType = AddressEntityType.Vendor,
                                AddressType = AddressType.Billing,
                                AddressLine1 = "3625 E Colfax Ave",
                                City = "Denver",
                                Province = "Colorado",
                                PostalCode = "80206",
                                Country = _context.Countries.Single(c => c.Code == "US")

                            }
                        }
                    }
                },
                new Vendor
                {
                    Name = "Mission Produce Inc",
                    IsActive = true,
                    VendorAddresses = new List<VendorAddress>
                    {
                        new VendorAddress
                        {
                            Address = new Address
                            {
                                AddressEntityType = AddressEntityType.Vendor,
                                AddressType = AddressType.Billing,
                                AddressLine1 = "4701 Dahlia St A",
                                City = "Denver",
                                Province = "Colorado",
                                PostalCode = "80216",
                                Country = _context.Countries.Single(c => c.Code == "US")

                            }
                        }
                    }
                }
            };

            await _context.Vendors.AddRangeAsync(vendors);

            await _context.SaveChangesAsync();
        }

        #region Parse CSV

        /// <summary>
        /// Reads a module category CSV into unsaved entities, keeping the ID given in the file. The
        /// first line is read and discarded as a header.
        /// </summary>
        public static List<ModuleCategory> ParseModuleCategoriesCSV(string path)
        {
            var moduleCategories = new List<ModuleCategory>();

            using (StreamReader sr = new StreamReader(path))
            {
                sr.ReadLine();
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Splits on a comma only when an even number of double quotes follows it up to
                    // the end of the line, so commas inside quoted fields are kept. For example,
                    // `3,Sales,"Orders, refunds"` gives three columns, and the third still carries
                    // its quotes because only `Trim` is applied afterwards.
                    string[] columns = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

                    // A blank line splits into one empty column, and `int.Parse` throws on it. A
                    // row with fewer than three columns throws `IndexOutOfRangeException` on the
                    // lines that follow.
                    int moduleCategoryID = int.Parse(columns[0].Trim());
                    string name = columns[1].Trim();
                    string description = columns[2].Trim();

                    moduleCategories.Add(new ModuleCategory { ModuleCategoryID = moduleCategoryID, Name = name, Description = description });
                }
            }

            return moduleCategories;
        }

        
        /// <summary>
        /// Builds modules from a CSV with a header line. Every row gets the same `currentDate` and
        /// `versionID`, and the fourth column is matched to a category by `Name`.
        /// </summary>
        private static List<Module> ParseModulesCSV(string path, List<ModuleCategory> moduleCategories, DateTimeOffset currentDate, int versionID)
        {
            var modules = new List<Module>();

            using (StreamReader sr = new StreamReader(path))
            {
                sr.ReadLine();
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] columns = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    int moduleID = int.Parse(columns[0].Trim());
                    string code = columns[1].Trim();
                    string name = columns[2].Trim();
                    string moduleCategoryName = columns[3].Trim();
                    string description = columns[4].Trim();

                    // `SingleOrDefault` leaves `ModuleCategory` null when no category has that
                    // name, and it throws when two categories share the name.
                    modules.Add(new Module { ModuleID = moduleID, InstallDateTime = currentDate, Code = code, Name = name, Description = description, VersionID = versionID, ModuleCategory = moduleCategories.SingleOrDefault(m => m.Name == moduleCategoryName) });
                }
            }

            return modules;
        }

        /// <summary>
        /// Builds module actions from a CSV with a header line and links each action to a module by
        /// its module code. A code with no match leaves `Module` null.
        /// </summary>
        private static List<ModuleAction> ParseModuleActionsCSV(string path, List<Module> modules)
        {
            var moduleActions = new List<ModuleAction>();

            using (StreamReader sr = new StreamReader(path))
            {
                sr.ReadLine();
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] columns = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                    int moduleActionID = int.Parse(columns[0].Trim());
                    string moduleCode = columns[1].Trim();
                    string code = columns[2].Trim();
                    string shortDesc = columns[3].Trim();
                    string description = columns[4].Trim();
                    // Only the exact lowercase text "true" sets the flag. "True" or "TRUE" yields
                    // false.
                    bool isOnlyCompany = columns[5].Trim() == "true";
                
                    // The stored Code joins the module code and the action code with a pipe and
                    // replaces spaces with underscores. For example, "ORD" and "Create Order"
                    // become "ORD|Create_Order". `CreateDate` is read from the local clock
                    // separately for each row.
                    moduleActions.Add(new ModuleAction
                    {
                        ModuleActionID = moduleActionID,
                        CreateDate = DateTime.Now,
                        Code = moduleCode + "|" + code.Replace(" ", "_"), 
                        ShortDesc = shortDesc,
                        Description = description, 
                        Module = modules.SingleOrDefault(m => m.Code == moduleCode),
                        IsOnlyCompany = isOnlyCompany
                    });
                }
            }

            return moduleActions;
        }
        #endregion


        #region Seed for testing location timings
        /// <summary>
        /// Adds the one standard period, which is neither user-defined nor a closure and has no
        /// Start or End. `SeedLocationTimeInformation` finds it with `Single` on
        /// `IsUserDefinedPeriod == false`, so running this method twice makes that lookup throw.
        /// </summary>
        private async Task SeedStandardLocationTimePeriod()
        {
            var standardLocationTimePeriod = new LocationTimePeriod
            {
                Name = "Standard", 
                IsUserDefinedPeriod = false, 
                IsClosurePeriod = false, 
                IsActive = true, 
                TenantIdentifierID = LocationTenantIdentifierID
            };

            await _context.LocationTimePeriods.AddAsync(standardLocationTimePeriod);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Creates one active location fulfillment row for each order fulfillment type already in
        /// the database, all under `LocationTenantIdentifierID`.
        /// </summary>
        private async Task SeedLocationOrderFulfillmentTypes()
        {
            // `ToList` loads the types before the loop. With an empty table, nothing is added, but
            // the save still runs.
            var orderFulfillmentTypes = _context.OrderFulfillmentTypes.ToList();
            var locationOrderFulfillmentTypes = new List<LocationOrderFulfillmentType>();

            foreach (var orderFulfillmentType in orderFulfillmentTypes)
            {
                var locationOrderFulfillmentType = new LocationOrderFulfillmentType
                {
                    OrderFulfillmentTypeID = orderFulfillmentType.OrderFulfillmentTypeID,
                    IsActive = true, 
                    TenantIdentifierID = LocationTenantIdentifierID
                };
                
                locationOrderFulfillmentTypes.Add(locationOrderFulfillmentType);
            }

            await _context.LocationOrderFulfillmentTypes.AddRangeAsync(locationOrderFulfillmentTypes);

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Turns uppercase day abbreviations into a semicolon-prefixed list of `DayOfWeek` numbers,
        /// where Sunday is 0 and Saturday is 6. For example, {"TUE","WED","THU","FRI"} gives
        /// ";2;3;4;5", {"SAT","SUN"} gives ";6;0", and an empty list gives "".
        /// </summary>
        private static string GetLocationTimePeriodDaysOfWeekString(List<string> days)
        {
            var dayOfWeeks = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>();
            string daysToRet = "";

            foreach (string day in days)
            {
                // The match takes the first enum name whose uppercase form starts with the
                // abbreviation. A lowercase or unknown abbreviation makes `First` throw, and an
                // ambiguous prefix such as "S" resolves to Sunday.
                daysToRet += ";" + (int)dayOfWeeks.First(d => d.ToString().ToUpper().StartsWith(day));
            }

            return daysToRet;
        }

        /// <summary>
        /// Seeds three periods in order: the weekly schedule for the standard period, then a summer
        /// period with its own schedule, then a Thanksgiving closure period. Each one is saved
        /// separately.
        /// </summary>
        private async Task SeedLocationTimeInformation()
        {
            // Throws unless exactly one non-user-defined period exists. The summer and
            // Thanksgiving periods added later are user-defined, so they never interfere with this
            // lookup.
            var standardLocationTimePeriod = _context.LocationTimePeriods.Single(p => p.IsUserDefinedPeriod == false);

            // In the standard week, Monday is closed. Tuesday to Friday and the weekend each have
            // a midday and an evening shift, and the weekend opens at 09:00 instead of 10:00.
            var standardLocationTimes = new List<LocationTimeScheduleDaysOfWeek>
            {
                new LocationTimeScheduleDaysOfWeek
                {
                    LocationTimePeriod = standardLocationTimePeriod,
                    DaysOfWeek = GetLocationTimePeriodDaysOfWeekString(new List<string> { "MON" }),
                    IsOpen = false,
                    IsOpenAllDay = false,
                    
                },
                new LocationTimeScheduleDaysOfWeek
                {
                    LocationTimePeriod = standardLocationTimePeriod,
                    DaysOfWeek = GetLocationTimePeriodDaysOfWeekString(new List<string> { "TUE", "WED", "THU", "FRI" }),
                    IsOpen = true,
                    IsOpenAllDay = false,
                    LocationTimeScheduleHours = new List<LocationTimeScheduleHour>
                    {
                        new LocationTimeScheduleHour
                        {
                            // Times are "HH:mm" strings, and each shift's last delivery order time
                            // is 30 minutes before it closes.
                            OpenTime = "10:00",
                            CloseTime = "14:00",
                            LastDeliveryOrderTime = "13:30"
                        },
                        new LocationTimeScheduleHour
                        {
                            OpenTime = "16:00",
                            CloseTime = "22:00",
                            LastDeliveryOrderTime = "21:30"
                        }
                    }
                },
                new LocationTimeScheduleDaysOfWeek
                {
                    LocationTimePeriod = standardLocationTimePeriod,
                    DaysOfWeek = GetLocationTimePeriodDaysOfWeekString(new List<string> { "SAT", "SUN" }),
                    IsOpen = true,
                    IsOpenAllDay = false,
                    LocationTimeScheduleHours = new List<LocationTimeScheduleHour>
                    {
                        new LocationTimeScheduleHour
                        {
                            OpenTime = "09:00",
                            CloseTime = "14:00",
                            LastDeliveryOrderTime = "13:30"
                        },
                        new LocationTimeScheduleHour
                        {
                            OpenTime = "16:00",
                            CloseTime = "22:00",
                            LastDeliveryOrderTime = "21:30"
                        }
                    }
                },
            };

            // The rows point at the standard period, which is already tracked, so only the
            // schedule rows and their hours are inserted and linked to it.
            await _context.LocationTimeScheduleDaysOfWeeks.AddRangeAsync(standardLocationTimes);

            await _context.SaveChangesAsync();


            // Summer runs from "06-01" to "08-31", given as month-day strings with no year. Its
            // evening shifts close at "00:00" with the last delivery at "23:30", so midnight is
            // written as 00:00.
            var summer = new LocationTimePeriod
            {
                Name = "Summer",
                Start = "06-01",
                End = "08-31",
                IsUserDefinedPeriod = true,
                IsClosurePeriod = false,
                IsActive = true,
                LocationTimeScheduleDaysOfWeeks = new List<LocationTimeScheduleDaysOfWeek>
                    {
                        new LocationTimeScheduleDaysOfWeek
                        {
                            // These rows reach the period through its collection, so EF sets their
                            // period link when the summer period is added. They do not set
                            // `LocationTimePeriod` themselves.
                            DaysOfWeek = GetLocationTimePeriodDaysOfWeekString(new List<string> { "MON" }),
                            IsOpen = false,
                            IsOpenAllDay = false
                        },
                        new LocationTimeScheduleDaysOfWeek
                        {
                            DaysOfWeek = GetLocationTimePeriodDaysOfWeekString(new List<string> { "TUE", "WED", "THU", "FRI" }),
                            IsOpen = true,
                            IsOpenAllDay = false,
                            LocationTimeScheduleHours = new List<LocationTimeScheduleHour>
                            {
                                new LocationTimeScheduleHour
                                {
                                    OpenTime = "10:00",
                                    CloseTime = "14:00",
                                    LastDeliveryOrderTime = "13:30"
                                },
                                new LocationTimeScheduleHour
                                {
                                    OpenTime = "16:00",
                                    CloseTime = "00:00",
                                    LastDeliveryOrderTime = "23:30"
                                }
                            }
                        },
                        new LocationTimeScheduleDaysOfWeek
                        {
                            DaysOfWeek = GetLocationTimePeriodDaysOfWeekString(new List<string> { "SAT", "SUN" }),
                            IsOpen = true,
                            IsOpenAllDay = false,
                            LocationTimeScheduleHours = new List<LocationTimeScheduleHour>
                            {
                                new LocationTimeScheduleHour
                                {
                                    OpenTime = "09:00",
                                    CloseTime = "14:00",
                                    LastDeliveryOrderTime = "13:30"
                                },
                                new LocationTimeScheduleHour
                                {
                                    OpenTime = "16:00",
                                    CloseTime = "00:00",
                                    LastDeliveryOrderTime = "23:30"
                                }
                            }
                        },
                    },
            };

            await _context.LocationTimePeriods.AddAsync(summer);
            await _context.SaveChangesAsync();

            // A closure period from "11-23" to "11-25" that has no schedule rows, marked by
            // `IsClosurePeriod`.
            var thanksgivingHolidays = new LocationTimePeriod
            {
                Name = "Thanksgiving Holidays",
                Start = "11-23",
                End = "11-25",
                IsUserDefinedPeriod = true,
                IsClosurePeriod = true,
                IsActive = true,
            };

            await _context.LocationTimePeriods.AddAsync(thanksgivingHolidays);
            await _context.SaveChangesAsync();
        }
        #endregion

        #region Seed for testing kitchen monitor/HUB
        /// <summary>
        /// Registers two active kitchen monitor clients, each with its own random token.
        /// </summary>
        private async Task SeedKitchenMonitor()
        {
            // `TokenKey` is a new GUID with its dashes removed, which leaves 32 hexadecimal
            // characters. `RegisteredOn` uses the local time with its offset.
            var kitchenClient1 = new Client
            {
                Name = "Kitchen Monitor 1", 
                Type = ClientType.KitchenMonitor,
                TokenKey = Guid.NewGuid().ToString().Replace("-", ""),
                RegisteredOn = DateTimeOffset.Now,
                IsActive = true
            };

            var kitchenClient2 = new Client
            {
                Name = "Kitchen Monitor 2",
                Type = ClientType.KitchenMonitor,
                TokenKey = Guid.NewGuid().ToString().Replace("-", ""),
                RegisteredOn = DateTimeOffset.Now,
                IsActive = true
            };

            // `_context.Add` finds the entity set from the Client type, and both clients are
            // inserted by a single save.
            _context.Add(kitchenClient1);
            _context.Add(kitchenClient2);

            await _context.SaveChangesAsync();
        }
        #endregion
    }
}
