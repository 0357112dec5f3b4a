/*
 * Seeds a demo tenant into the database through the shared `_context`, `_roleManager` and
 * `_userManager`. It creates a company, its location, tenant identifiers, financial settings,
 * addresses, roles, users with PINs and permissions, module tables, menu items, customers,
 * fulfillments and an unsellable time window. It also parses the unit-of-measure CSV files. The
 * methods depend on each other through rows already in the database, and through the `CompanyID`,
 * `LocationID` and tenant identifier ID members. Companies must exist before locations, users and
 * financial settings, and roles and users must exist before PINs and permissions. Module
 * categories, modules and module actions must be seeded in that order before the basic
 * permissions.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging.Abstractions;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using NpgsqlTypes;
using System.Security.Claims;

using System.Security.Cryptography;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        private async Task SeedMenuItem()
        {
            var menuItems = new List<MenuItem>();
            // All menus are loaded untracked, and each menu is found by its exact name. If a name
            // is missing, `Find` returns null, and reading `MenuID` in the list below throws a
            // NullReferenceException.
            var menus = _context.Menus.AsNoTracking().ToList();
            var mainMenu = menus.Find(m => m.Name == "Main Menu");
            var barMenu = menus.Find(m => m.Name == "Bar Menu");
            var devMenu = menus.Find(m => m.Name == "DEV Menu");


            // Loads each category with its items and their order channels, so the filter in the
            // loop runs in memory. Keying by `Name` throws ArgumentException if two categories
            // share a name.
            var itemCategories = _context.ItemCategories.Include(i => i.Items).ThenInclude(i => i.ItemOrderChannels).AsNoTracking().ToDictionary(i => i.Name);
            // Pairs a target menu ID with a category name. Every name here must be a key in
            // `itemCategories`, or the lookup in the loop throws KeyNotFoundException.
            var category_lists = new List<Tuple<Guid, string>>
            {
                Tuple.Create(mainMenu.MenuID, "New York Pizza"),
                Tuple.Create(mainMenu.MenuID, "Pizza"),
                Tuple.Create(mainMenu.MenuID, "Steaks"),
                Tuple.Create(mainMenu.MenuID, "Appetizers"),
                Tuple.Create(mainMenu.MenuID, "Drinks"),
                Tuple.Create(mainMenu.MenuID, "Promotion"),
                Tuple.Create(mainMenu.MenuID, "Burgers"),
                Tuple.Create(mainMenu.MenuID, "Desserts"),
                Tuple.Create(barMenu.MenuID, "Alcohol"),
                Tuple.Create(devMenu.MenuID, "DEV Appetizers"),
                Tuple.Create(devMenu.MenuID, "DEV Soups"),
            };

            foreach (var pair in category_lists)
            {
                // For each pair, takes the sellable, non-variant items of that category that have
                // order channel 1, and stages one MenuItem linking each item to the paired menu.
                _context.MenuItems.AddRange(itemCategories[pair.Item2].Items.Where(i => i.IsSellable && !i.IsItemVariant && i.ItemOrderChannels.Any(o => o.OrderChannelID == 1)).Select(i => new MenuItem { ItemID = i.ItemID, MenuID = pair.Item1 }));
            }
            // Items with no category pass the same three filters, but this query runs against the
            // database rather than the preloaded dictionary.
            var uncategorized_items = _context.Items.Where(i => i.CategoryID == null && i.IsSellable && i.IsItemVariant == false && i.ItemOrderChannels.Any(o=>o.OrderChannelID == 1)).ToList();

            // Every uncategorized item that passes the filter goes on the main menu only.
            _context.MenuItems.AddRange(uncategorized_items.Select(i => new MenuItem { ItemID = i.ItemID, MenuID = mainMenu.MenuID }));

            // One save commits the categorized and uncategorized menu items together.
            await _context.SaveChangesAsync();
        }

        private async Task SeedRolePermissionTesting(string name, string pin, params int[] moduleActionId)
        {
            var role = new ApplicationRole()
            {
                Name = name,
                IsActive = true
            };
            await _roleManager.CreateAsync(role);

            // Each call gives the role a fresh random GroupSid claim, so repeated seeding yields a
            // different value.
            await _roleManager.AddClaimAsync(role, new Claim(ClaimTypes.GroupSid, System.Guid.NewGuid().ToString()));
            await _roleManager.AddClaimAsync(role, new Claim(ClaimTypes.Role, name));

            var email = $"{name.ToLower().Replace(" ", "")}@pos.example";
            // `FirstAsync` throws if no company named "Valdezo" exists, so SeedCompanies must run
            // first.
            var company = await _context.Companies.FirstAsync(x => x.Name.Equals("Valdezo"));
            var user = new ApplicationUser()
            {
                UserName = email,
                Company = company,
                Email = email,
                FirstName = name,
                LastName = "Valdezo",
                EmailConfirmed = true,
                GivenName = name,
                Active = true
            };
            await _userManager.CreateAsync(user, "<SEED_USER_PASSWORD>");
            // The role is added by name, which works because the role with this name was created
            // just above.
            await _userManager.AddToRoleAsync(user, name);
            // The PIN helper finds the user by UserName, so it must run after CreateAsync. It only
            // stages the PIN, which the save at the end of this method commits.
            await AssignPinToUser(user.UserName, pin);
            // The permissions reference the role object through the navigation property rather
            // than by key.
            _context.RolePermissions.AddRange(moduleActionId.Select(mid =>
                new RolePermission()
                {
                    ApplicationRole = role,
                    ModuleActionID = mid
                }
            ));
            await _context.SaveChangesAsync();
        }

        private async Task SeedUnsellableDuration()
        {
            // The window covers weekdays from minute 0 to minute 930, since 15 h 30 min is 15 × 60
            // + 30 = 930. This fits in a short, and `EffectiveFrom` uses local time.
            _context.UnsellableDurations.Add(new UnsellableDuration
            {
                Day = UnsellableDayOfWeek.Weekday,
                EffectiveFrom = DateTime.Now,
                FromTimeOfDayInMinutes = 0,
                ToTimeOfDayInMinutes = Convert.ToInt16(new TimeSpan(15, 30, 0).TotalMinutes)
            });
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed Unsellable Durations Complete");
        }

        /// <summary>
        /// One notification config is saved before the customers so both can point at its ID. The
        /// two customers share that single config and belong to whichever company `First()`
        /// returns; `First()` throws if there is none.
        /// </summary>
        private async Task SeedCustomers()
        {
            var company = _context.Companies.First();
            var notification_config = new NotificationConfig { NotificationConfigID = Guid.NewGuid() };
            _context.CustomerNotificationPreferences.Add(notification_config);
            await _context.SaveChangesAsync();

            _context.Customers.Add(new Customer
            {
                GivenName = "Simone",
                FamilyName = "Biles",
                Phone = "555-555-5555",
                Email = "sbiles@somewhere.com",
                NotificationConfigID = notification_config.NotificationConfigID,
                CompanyID = company.CompanyID
            });
            _context.Customers.Add(new Customer
            {
                GivenName = "James",
                FamilyName = "Kirk",
                Phone = "555-555-5555",
                Email = "jkirk@somewhere.com",
                NotificationConfigID = notification_config.NotificationConfigID,
                CompanyID = company.CompanyID
            });
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed Customers Complete");
        }

        private async Task SeedCompanies()
        {
            // `CompanyID.Value` throws InvalidOperationException if the nullable member has no
            // value. The same ID is reused by the location, tenant identifier and address methods.
            var company = new Company()
            {
                CompanyID = CompanyID.Value,
                Name = "Valdezo",
                RegistrationId = "0",
                IsActive = true,
                Email = "info@valdezo.example"
            };
            _context.Companies.Add(company);
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed Companies Complete");
        }

        /// <summary>
        /// Attaches a new address to the company whose ID matches `CompanyID`. The country with
        /// code "TH" is used, or null if none is found. A missing company makes the assignment
        /// below throw NullReferenceException.
        /// </summary>
        private async Task SetAddressToACompany()
        {
            var country = await _context.Countries.FirstOrDefaultAsync(c => c.Code == "TH");
            var company = await _context.Companies.FirstOrDefaultAsync(i => i.CompanyID == CompanyID);
            var address = new Address
            {
                IsActive = true,
                AddressLine1 = "Second Floor Sample Building",
                AddressLine2 = "1/1 Example Road",
                City = "Sample City",
                Province = "Sample Province",
                Country = country,
                PostalCode = "00000"
            };
            // The address is attached through the navigation property, so the save inserts it and
            // fills in the company's AddressID.
            company.Address = address;
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Set Address to Companies Complete");
        }

        /// <summary>
        /// Copies the company's AddressID onto the location, so both share one address row. It must
        /// run after SetAddressToACompany, or the location receives a null AddressID.
        /// </summary>
        private async Task SetAddressToALocation()
        {
            var company = await _context.Companies.FirstOrDefaultAsync(i => i.CompanyID == CompanyID);
            var location = await _context.Locations.FirstOrDefaultAsync(i => i.LocationID == LocationID);

            location.AddressID = company.AddressID;
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Set Address to Location same as Company Complete");
        }

        private async Task SeedLocations()
        {
            // The location takes its ID from `LocationID` and its company from `CompanyID`,
            // matching the values used by SeedCompanies and SeedTenantIdentifier.
            var location = new Location
            {
                LocationID = LocationID.Value,
                Name = "Valdezo Main Branch",
                Active = true,
                CompanyID = CompanyID.Value,
                Email = "info@valdezo.example",
                EncryptionKey = "<ENCRYPTION_KEY>",
                EncryptionIV = "<ENCRYPTION_IV>"
            };
            _context.Locations.Add(location);
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed Location Complete");
        }

        private async Task SeedTenantIdentifier()
        {
            // The company-level identifier carries only the company. The second identifier below
            // adds the location and the subdomain "location1".
            _context.TenantIdentifiers.Add
            (
                new TenantIdentifier
                {
                    TenantIdentifierID = CompanyTenantIdentifierID.Value,
                    CompanyID = CompanyID
                }
            );
            _context.TenantIdentifiers.Add
            (
                new TenantIdentifier
                {
                    TenantIdentifierID = LocationTenantIdentifierID.Value,
                    CompanyID = CompanyID,
                    LocationID = LocationID,
                    SubDomain = "location1"
                }
            );
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed TenantIdentifiers Complete");
        }

        private async Task SeedFinancialConfiguration()
        {
            // Both lookups return null when nothing matches, and a missing "Valdezo" company makes
            // `company.CompanyID` throw NullReferenceException.
            var default_currency = _context.Currencies.FirstOrDefault(x => x.Name.Equals("Baht"));
            var company = _context.Companies.FirstOrDefault(x => x.Name.Equals("Valdezo"));
            var financial_configs = new CompanyFinancialConfig
            {
                DefaultCurrency = default_currency,
                CompanyID = company.CompanyID,
                MultiCurrency = false
            };
            _context.CompanyFinancialConfigurations.Add(financial_configs);
            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed Financial Configuration Complete");
        }

        private async Task SeedRoles()
        {
            // The Admin role is tagged with the company-level tenant identifier ID, and so is each
            // permission that SeedBasicPermissions later grants to it.
            var adminRole = new ApplicationRole
            {
                Name = "Admin",
                TenantIdentifierID = CompanyTenantIdentifierID,
                IsActive = true
            };
            await _roleManager.CreateAsync(adminRole);

            await _roleManager.AddClaimAsync(adminRole, new Claim(ClaimTypes.GroupSid, System.Guid.NewGuid().ToString()));
            await _roleManager.AddClaimAsync(adminRole, new Claim(ClaimTypes.Role, "Admin"));

            await _context.SaveChangesAsync();
            Console.Out.WriteLine($"Seed Roles Complete");
        }

        /// <summary>
        /// Creates the admin user only when no user has that email, so a second run leaves the user
        /// alone. The `adminUser` field is set only on the run that creates it.
        /// </summary>
        private async Task SeedUsers()
        {
            var company = await _context.Companies.FirstAsync(x => x.Name.Equals("Valdezo"));

            var email = "admin@pos.example";
            if ((await _userManager.FindByEmailAsync(email)) == null)
            {
                var user = new ApplicationUser()
                {
                    UserName = email,
                    Company = company,

                    Email = email,
                    FirstName = "Admin",
                    LastName = "Admin",
                    EmailConfirmed = true,
                    GivenName = "Admin",
                    Active = true
                };
                await _userManager.CreateAsync(user, "<SEED_USER_PASSWORD>");
                var role = await _roleManager.FindByNameAsync("Admin");
                await _userManager.AddToRoleAsync(user, "Admin");
                // Module action 1 is granted directly to this user. SeedBasicPermissions leaves
                // action 1 out of the Admin role, so only this user holds it.
                _context.UserPermissions.Add(new UserPermission
                {
                    ApplicationUserId = user.Id,
                    ModuleActionID = 1
                });

                await _context.SaveChangesAsync();
                adminUser = user;
            }

            Console.Out.WriteLine($"Seed Users Complete");
        }

        /// <summary>
        /// Throws if no user has the given username. Otherwise it only adds the PIN to the context,
        /// and the caller's SaveChangesAsync writes it.
        /// </summary>
        private async Task AssignPinToUser(string username, string pincode)
        {
            ApplicationUser user = await _userManager.FindByNameAsync(username);

            if (user == null)
            {
                throw new Exception($"Username {username} could not be found");
            }

            var userPin = new UserPin
            {
                ApplicationUserId = user.Id,
                Pin = pincode
            };
            _context.UserPins.AddRange(new UserPin[] { userPin });
        }

        /// <summary>
        /// This function creates the basic permissions that will be required upon logging in for the first time
        /// and should be triggered after the users and roles have been seeded.
        ///
        /// These should be the bare minimum permissions required for a pub/restaurnt that have a downloaded
        /// demo database to get up and running.
        /// </summary>
        private async Task SeedBasicPermissions()
        {
            // Both guards check that SeedRoles and SeedUsers have already run, and they stop the
            // seed with an exception if not.
            var admin_role = await _roleManager.FindByNameAsync("Admin");
            if (admin_role == null)
            {
                throw new Exception("Seed process sequence failed - there must be an admin role prior to setting up permissions");
            }

            var admin = await _userManager.FindByNameAsync("admin@pos.example");
            if (admin == null)
            {
                throw new Exception("Seed process sequence failed - there must be an admin user prior to setting up permissions");
            }

            try
            {
                // `ToList` loads every module action before the in-memory filter. Every action
                // except ID 1 then becomes an Admin role permission scoped to the company tenant
                // identifier.
                var module_actions = _context
                    .ModuleActions
                    .ToList()
                    .Where(a => a.ModuleActionID != 1);
                foreach (var ma in module_actions)
                {
                    var role_permission = new RolePermission
                    {
                        ApplicationRoleId = admin_role.Id,
                        ModuleActionID = ma.ModuleActionID,
                        TenantIdentifierID = CompanyTenantIdentifierID
                    };
                    _context.RolePermissions.Add(role_permission);
                }
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                // The exception is printed and then rethrown with `throw;`, which keeps the
                // original stack trace and still stops the seed sequence.
                Console.WriteLine(e);
                throw;
            }
            Console.Out.WriteLine($"Seed Basic Permissions Complete");
        }

        private async Task SeedModuleCategories()
        {
            try
            {
               // The parsed categories are added in one batch and saved together, so module
               // categories exist before SeedModules reads them back.
               var module_categories = ParseModuleCategoriesCSV(GetAbsoluteFilePath("./Seed_Data/module_categories.csv"));
               _context.ModuleCategories.AddRange(module_categories);
               await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            Console.Out.WriteLine($"Seed Module Categories Complete");
        }

        private async Task SeedModules()
        {
            try
            {
                // One timestamp is shared by every parsed module. The version row with ID 1 is
                // saved before parsing, so `version.VersionID` is in the database when modules
                // refer to it.
                var current_date = DateTimeOffset.Now;
                var version = new Models.Version
                {
                    Major = 0,
                    Minor = 0,
                    Patch = 1,
                    Prerelease = false,
                    VersionID = 1
                };

                _context.Version.Add(version);
                await _context.SaveChangesAsync();
                // The category list comes from the database, so SeedModuleCategories must have
                // been saved first.
                var modules = ParseModulesCSV (
                    GetAbsoluteFilePath("./Seed_Data/modules.csv"),
                    _context.ModuleCategories.ToList(),
                    current_date,
                    version.VersionID);
                _context.Modules.AddRange(modules);
                await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            Console.Out.WriteLine($"Seed Modules Complete");
        }

        private async Task SeedModuleActions()
        {
            try
            {
               // The module list is read from the database, so SeedModules must have completed
               // first.
               var module_actions = ParseModuleActionsCSV(GetAbsoluteFilePath("./Seed_Data/module_actions.csv"), _context.Modules.ToList());
               _context.ModuleActions.AddRange(module_actions);
               await _context.SaveChangesAsync();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
            Console.Out.WriteLine($"Seed Module Actions Complete");
        }

        private async Task SeedDeliveryFulfillment()
        {
            try
            {
                // The delivery method is created through the navigation property, so one save
                // inserts it together with the fulfillment.
                var df = new DeliveryFulfillment();
                df.DeliveryMethod = new DeliveryMethod();
                df.DeliveryMethod.Name = "Joe's King burger";
                _context.Fulfillments.Add(df);
                await _context.SaveChangesAsync();
                Console.Out.WriteLine("Completed Adding a Delivery Fulfillment");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private async Task SeedTableServiceFulfillment()
        {
            try
            {
                // A single table service fulfillment for table 16 goes into the same
                // `Fulfillments` set as the delivery one.
                var df = new TableServiceFulfillment();
                df.TableNumber = 16;
                _context.Fulfillments.Add(df);
                await _context.SaveChangesAsync();
                Console.Out.WriteLine("Completed Adding a Table Service Fulfillment");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Reads a CSV of id and name, skipping the header. For example, the line `"3","Length"`
        /// becomes ID 3 with name "Length". A file with only a header, or an empty file, returns an
        /// empty list.
        /// </summary>
        private static List<UOMClass> ParseUOMClassCSV(string path)
        {
            var uomClasses = new List<UOMClass>();
            using (var sr = new StreamReader(path))
            {
                // skip the first line
                sr.ReadLine();
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Quotes are stripped rather than parsed and fields are split on every comma,
                    // so no field may contain a comma. A non-numeric ID makes `int.Parse` throw
                    // FormatException.
                    var split = line.Replace("\"", "").Split(",");
                    var uomClassId = int.Parse(split[0]);
                    var uomClassName = split[1].Trim();
                    var uomClass = new UOMClass { UOMClassID = uomClassId, Name = uomClassName };

                    uomClasses.Add(uomClass);
                }
            }

            return uomClasses;
        }

        /// <summary>
        /// Expects eight columns per row after the header: id, symbol, description, class name,
        /// reference UOM id, base flag, conversion and factor. The class is matched by name against
        /// `uomClasses`.
        /// </summary>
        private static List<UOM> ParseStandardUOMCSV(string path, List<UOMClass> uomClasses)
        {
            var parsedUOMs = new List<UOM>();
            using (var sr = new StreamReader(path))
            {
                // skip the first line
                sr.ReadLine();
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    var split = line.Replace("\"", "").Split(",");
                    var uomID = int.Parse(split[0]);

                    var symbol = split[1].Trim();
                    var description = split[2].Trim();
                    var uomClassName = split[3].Trim();
                    int? parsedReferenceUOMId = null;
                    // An empty reference column leaves the reference null instead of failing
                    // `int.Parse`.
                    if (split[4].Trim() != "")
                    {
                        parsedReferenceUOMId = int.Parse(split[4]);
                    }
                    // The comparison is exact and case-sensitive, so only "Yes" marks a base unit;
                    // "yes" gives false.
                    var isBaseUOM = split[5].Trim() == "Yes";
                    // InvariantCulture makes "0.5" parse with a dot as the decimal separator
                    // whatever the machine's locale.
                    var conversion = double.Parse(split[6], CultureInfo.InvariantCulture);
                    var factor = double.Parse(split[7], CultureInfo.InvariantCulture);

                    var uom = new UOM
                    {
                        UOMID = uomID,
                        Symbol = symbol,
                        Description = description,
                        UOMClass = uomClasses.Single(u => u.Name == uomClassName),
                        ReferenceUOMID = isBaseUOM ? null : parsedReferenceUOMId,
                        IsBaseUOM = isBaseUOM,
                        Conversion = conversion,
                        Factor = factor
                    };

                    parsedUOMs.Add(uom);
                }
            }

            return parsedUOMs;
        }

        private async Task SeedCustomerNotificationPreferences()
        {
            // Adds one notification config with a new GUID, separate from the one SeedCustomers
            // creates and shares between its customers.
            _context.CustomerNotificationPreferences.Add(
            new NotificationConfig
            {
                NotificationConfigID = Guid.NewGuid()
            });
            await _context.SaveChangesAsync();

            Console.Out.WriteLine($"Completed Seeding Customer Notification Preferences");
        }
    }
}
