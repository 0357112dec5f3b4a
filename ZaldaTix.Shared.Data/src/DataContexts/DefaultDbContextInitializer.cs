/*
 * Seeds a DefaultDbContext in stages: shared reference data and tenants, then per-company setup,
 * per-location setup, and optional demo data. The stages share the CompanyID, LocationID and
 * tenant-identifier properties. SetCompanyID and SetLocationID fill these from TenantIdentifiers
 * rows, and later steps such as the default menu stamp them onto new records. The usual order is
 * SeedCore with seedTenant on, which seeds the identifiers those lookups need, then
 * SeedInitialCompany, then SeedInitialLocation, then SeedDemo. Each public seeding method turns
 * EnableSaveChangeEvent off for its run and back on at the end.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public partial class DefaultDbContextInitializer : IDefaultDbContextInitializer
    {
        private readonly DefaultDbContext _context;
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly RoleManager<ApplicationRole> _roleManager;
        /// <summary>
        /// Cached across calls on the same instance; SeedDemo loads it by email only when it is
        /// still null, and needs it non-null before assigning the PIN.
        /// </summary>
        private ApplicationUser adminUser;

        /// <summary>
        /// These defaults apply until SetCompanyID or SetLocationID replaces them, so SeedCore's
        /// tenant steps run with them, since SeedCore never calls either setter.
        /// </summary>
        protected Guid? CompanyID { get; set; } = new Guid("612cb96b-e477-4709-8073-6994e0f8d93a");
        protected Guid? LocationID { get; set; } = new Guid("5e7d9871-d47d-4041-96c5-a6685bf605dc");
        protected Guid? CompanyTenantIdentifierID { get; set; } = new Guid("a2273a17-532a-44dc-83da-55d73d314aaf");
        protected Guid? LocationTenantIdentifierID { get; set; } = new Guid("f7242103-94d2-4d67-a3de-22923d24d370");

        public DefaultDbContextInitializer(DefaultDbContext context, UserManager<ApplicationUser> userManager, RoleManager<ApplicationRole> roleManager)
        {
            _userManager = userManager;
            _roleManager = roleManager;
            _context = context;
        }

        /// <summary>
        /// Returns true only when this call created the database and false when it already existed;
        /// migrations are not applied.
        /// </summary>
        public bool EnsureCreated()
        {
            return _context.Database.EnsureCreated();
        }

        /// <summary>
        /// clearDataPrior wipes location, company and core tables before reseeding; seedTenant
        /// false skips the company, location and tenant identifier rows.
        /// </summary>
        public virtual async Task SeedCore(bool clearDataPrior = false, bool seedTenant = true)
        {
            // because save change is called multiple times that may lead to errors.
            _context.EnableSaveChangeEvent = false;
            // RemoveRange enumerates each set and only marks the rows as deleted in the change
            // tracker; they leave the database on the next SaveChanges through this context.
            if (clearDataPrior)
            {
                //clear Core data will clear depents table as well
                ClearInitialLocationData();
                ClearInitialCompanyData();
                ClearCoreData();
            }

            // Each step is awaited before the next starts. Unit classes come before units, and
            // module categories before modules and actions. The country tables come before the
            // country-linked payment types and order channels.
            await SeedCurrencies();
            await SeedCountries();
            await SeedTimeZoneInformation();
            await SeedModuleCategories();
            await SeedModules();
            await SeedModuleActions();
            await SeedUOMClass();
            await SeedUOM();
            await SeedSessionStatus();
            await SeedPaymentTypes();
            await SeedCountryPaymentTypes();
            await SeedOrderFulfillmentTypes();
            await SeedOrderChannels();
            await SeedCountryOrderChannels();
            // Without these rows, a later SetCompanyID or SetLocationID finds no identifier unless
            // one already exists, and its Single lookup throws.
            if (seedTenant)
            {
                await SeedCompanies();
                await SeedLocations();
                await SeedTenantIdentifier();
            }

            // Reached only when every step completes; if one throws, the flag stays false on this
            // context.
            _context.EnableSaveChangeEvent = true;
        }

        /// <summary>
        /// Also removes companies, locations, tenant identifiers and addresses, so every tenant's
        /// root rows go along with the reference data.
        /// </summary>
        private void ClearCoreData()
        {
            _context.RemoveRange(_context.Currencies);
            _context.RemoveRange(_context.Countries);
            _context.RemoveRange(_context.UOM);
            _context.RemoveRange(_context.UOMClass);
            _context.RemoveRange(_context.Companies);
            _context.RemoveRange(_context.Locations);
            _context.RemoveRange(_context.TenantIdentifiers);
            _context.RemoveRange(_context.Addresses);
            _context.RemoveRange(_context.ModuleCategories);
            _context.RemoveRange(_context.ModuleActions);
            _context.RemoveRange(_context.Modules);

            _context.RemoveRange(_context.Version);
            _context.RemoveRange(_context.DeliveryMethods);
            _context.RemoveRange(_context.Fulfillments);

            _context.RemoveRange(_context.SessionStatus);
            _context.RemoveRange(_context.TimeZoneInformations);
            _context.RemoveRange(_context.PaymentTypes);
            _context.RemoveRange(_context.CountryPaymentTypes);
            _context.RemoveRange(_context.OrderFulfillmentTypes);

            _context.RemoveRange(_context.OrderChannels);
            _context.RemoveRange(_context.CountryOrderChannels);
        }

        /// <summary>
        /// Full setup for a company: address, roles, users, permissions, accounts and the default
        /// menu. The steps rely on the IDs that SetCompanyID sets first.
        /// </summary>
        public async Task SeedInitialCompany(Guid companyID, bool clearDataPrior = false)
        {
            _context.EnableSaveChangeEvent = false;
            if (clearDataPrior)
            {
                ClearInitialCompanyData();
            }
            await SetCompanyID(companyID);
            await SetAddressToACompany();
            await SeedRoles();
            await SeedUsers();
            await SeedBasicPermissions();
            await SeedAccounts();
            await SeedSystemDefaultMenu();
            _context.EnableSaveChangeEvent = true;

        }

        /// <summary>
        /// Lighter than SeedInitialCompany: it adds no users, accounts or address, only roles,
        /// permissions and the system menu.
        /// </summary>
        public async Task SeedNewCompany(Guid companyID)
        {
            _context.EnableSaveChangeEvent = false;
            await SetCompanyID(companyID);
            await SeedRoles();
            await SeedBasicPermissions();
            await SeedSystemDefaultMenu();
            _context.EnableSaveChangeEvent = true;

        }

        /// <summary>
        /// SingleAsync throws if the company has no identifier row with a null LocationID, or more
        /// than one.
        /// </summary>
        private async Task SetCompanyID(Guid companyID)
        {
            CompanyID = companyID;
            var companyIdentifier = await _context.TenantIdentifiers.SingleAsync(c
                => c.CompanyID == companyID
                && c.LocationID == null);
            CompanyTenantIdentifierID = companyIdentifier.TenantIdentifierID;
            // Location values are cleared to null so company steps never carry over a location
            // from an earlier SetLocationID call.
            LocationID = new Guid?();
            LocationTenantIdentifierID = new Guid?();
        }

        /// <summary>
        /// Removes every row in these sets, not only the rows of one company; nothing here filters
        /// by CompanyID.
        /// </summary>
        private void ClearInitialCompanyData()
        {
            _context.RemoveRange(_context.CompanyFinancialConfigurations);
            _context.RemoveRange(_context.Roles);
            _context.RemoveRange(_context.RoleClaims);
            _context.RemoveRange(_context.Users);
            _context.RemoveRange(_context.RolePermissions);
            _context.RemoveRange(_context.Customers);
            _context.RemoveRange(_context.CustomerNotificationPreferences);
            _context.RemoveRange(_context.CustomerAddresses);
            _context.RemoveRange(_context.Vendors);
            _context.RemoveRange(_context.VendorAddresses);
            _context.RemoveRange(_context.Employees);
            _context.RemoveRange(_context.EmployeeAddresses);
            _context.RemoveRange(_context.Accounts);
            _context.RemoveRange(_context.AccountType);
            _context.RemoveRange(_context.Items);
            _context.RemoveRange(_context.ItemCategories);
            _context.RemoveRange(_context.ItemVariantGroups);
            _context.RemoveRange(_context.ItemVariantGroupOptions);
            _context.RemoveRange(_context.VariantOptions);
            _context.RemoveRange(_context.VariantGroups);
            _context.RemoveRange(_context.ItemUnits);
            _context.RemoveRange(_context.ComboChoices);
            _context.RemoveRange(_context.ComboChoiceItems);
            _context.RemoveRange(_context.ComboChoiceItemVariantOptions);
            _context.RemoveRange(_context.Menus);
            _context.RemoveRange(_context.MenuItems);
            _context.RemoveRange(_context.ModifierGroups);
            _context.RemoveRange(_context.ModifierOptions);
            _context.RemoveRange(_context.ItemCategoryModifiers);
            _context.RemoveRange(_context.ItemModifiers);
            _context.RemoveRange(_context.VariantOptionModifiers);
            _context.RemoveRange(_context.Taxes);
            _context.RemoveRange(_context.ItemOrderChannels);
            _context.RemoveRange(_context.SubModifierGroups);
            _context.RemoveRange(_context.ModifierOptionModifiers);
            _context.RemoveRange(_context.ExternalDeliveryProviders);
        }

        /// <summary>
        /// When sameAddressWithCompany is false, no address is copied and the location keeps
        /// whatever address it already has.
        /// </summary>
        public virtual async Task SeedInitialLocation(Guid companyID, Guid locationID, bool clearDataPrior = false, bool sameAddressWithCompany = true)
        {
            _context.EnableSaveChangeEvent = false;
            if (clearDataPrior)
            {
                ClearInitialLocationData();
            }
            await SetLocationID(companyID, locationID);
            if (sameAddressWithCompany)
            {
                await SetAddressToALocation();
            }
            await SeedStandardLocationTimePeriod();
            await SeedLocationOrderFulfillmentTypes();
            await SeedOperationalSettings();
            await SeedCashPaymentSetting();
            await SeedServiceChargeSetting();
            Console.WriteLine("Seed initial Location Complete");
            _context.EnableSaveChangeEvent = true;
        }

        /// <summary>
        /// One query fetches both the company-level row (null LocationID) and the location row,
        /// then two in-memory Single calls split them. For company C with rows (C, null, T1) and
        /// (C, L, T2), the company identifier becomes T1 and the location identifier T2. A missing
        /// or duplicated row in either group throws.
        /// </summary>
        private async Task SetLocationID(Guid companyID, Guid locationID)
        {
            var identifiers = await _context.TenantIdentifiers.Where(c
                => (c.CompanyID == companyID
                && c.LocationID == null)
                 || (c.CompanyID == companyID
                 && c.LocationID == locationID)).ToListAsync();
            CompanyID = companyID;
            CompanyTenantIdentifierID = identifiers.Single(c => c.CompanyID == companyID && c.LocationID == null).TenantIdentifierID;
            LocationID = locationID;
            LocationTenantIdentifierID = identifiers.Single(c => c.CompanyID == companyID && c.LocationID == locationID).TenantIdentifierID;
        }

        /// <summary>
        /// Like the company clear, this is unfiltered, so it also drops every order, order line and
        /// inventory adjustment.
        /// </summary>
        private void ClearInitialLocationData()
        {
            _context.RemoveRange(_context.LocationItems);
            _context.RemoveRange(_context.LocationItemCategories);
            _context.RemoveRange(_context.LocationTimePeriods);
            _context.RemoveRange(_context.LocationTimeScheduleDaysOfWeeks);
            _context.RemoveRange(_context.LocationTimeScheduleHours);
            _context.RemoveRange(_context.UnsellableDurations);
            _context.RemoveRange(_context.InventoryAdjustmentLines);
            _context.RemoveRange(_context.InventoryAdjustments);
            _context.RemoveRange(_context.Orders);
            _context.RemoveRange(_context.OrderLines);
            _context.RemoveRange(_context.OrderLineTaxComponents);
            _context.RemoveRange(_context.LocationComboChoiceItems);
            _context.RemoveRange(_context.LocationComboChoiceItemVariantOptions);
            _context.RemoveRange(_context.LocationItemVariantGroupOptions);
            _context.RemoveRange(_context.LocationModifierOptions);
            _context.RemoveRange(_context.LocationOrderFulfillmentTypes);
            _context.RemoveRange(_context.PaymentSettings);
        }

        /// <summary>
        /// Sets no company or location itself and uses whatever IDs the last SetCompanyID or
        /// SetLocationID left, or the defaults.
        /// </summary>
        public async Task SeedDemo()
        {
            _context.EnableSaveChangeEvent = false;

            if (adminUser == null)
            {
                adminUser = await _context.Users.FirstOrDefaultAsync(u => u.Email == "admin@demo-tenant.example");
            }

            // Keys are module action codes in the "MODULE|ACTION" form used below. ToDictionary
            // throws on duplicate codes, and each indexer below throws KeyNotFoundException if
            // SeedModuleActions did not create that code.
            var actionMap = _context.ModuleActions.ToDictionary(e => e.Code, e => e.ModuleActionID);
            // The admin and each test role below get different PINs, from 123456 up to 123460.
            await AssignPinToUser(adminUser.UserName, "123456");
            await SeedFinancialConfiguration();
            await SeedCustomerNotificationPreferences();
            await SeedCustomers();
            await SeedUnsellableDuration();
            // Each call passes a role name, a PIN and any number of action IDs: two for most
            // roles, four for "Shift lead".
            await SeedRolePermissionTesting("Cashier", "123457", actionMap["SALES|SALE"], actionMap["REPORT|READ_DAILY_SALE"]);
            await SeedRolePermissionTesting("Owner", "123458", actionMap["SYSTEM_SETUP|MANAGE_COMPANY_ROLE"], actionMap["SYSTEM_SETUP|MANAGE_ROLE_PERMISSION"]);
            await SeedRolePermissionTesting("Location Owner", "123459", actionMap["SYSTEM_SETUP|MANAGE_LOCATION_ROLE"], actionMap["SYSTEM_SETUP|MANAGE_ROLE_PERMISSION"]);
            await SeedRolePermissionTesting("Shift lead", "123460", actionMap["POS_SETUP|MANAGE_TABLE_LAYOUT"], actionMap["POS_SETUP|MANAGE_SALES_PROCESSING"], actionMap["POS_SETUP|MANAGE_VOID_COMP_REASONS"], actionMap["POS_SETUP|MANAGE_MENUS"]);
            await SeedTaxes();
            await SeedVendors();
            await SeedItemCategories();
            await SeedIngredients();
            await SeedVariantGroups();
            await SeedProductsAsync();
            await SeedRecipes();
            await SeedCombosAsync();
            await SeedComboChoices();
            await SeedModifierGroups();
            await SeedProductModifiers();
            await SeedCategoryModifiers();
            await SeedVariantOptionModifiers();
            await SeedModifierOptionModifiers();
            await SeedUserDefinedMenu();
            await SeedMenuItem();
            await SeedLocationTimeInformation();
            await SeedKitchenMonitor();
            _context.EnableSaveChangeEvent = true;
        }

        /// <summary>
        /// Stamped with the company tenant identifier, so a SetCompanyID call must come first or
        /// the default company GUID is used.
        /// </summary>
        private async Task SeedSystemDefaultMenu()
        {
            var AllPOSMenu = new Menu
            {
                Name = "All",
                CreatedOn = DateTime.Now,
                IsUserDefinedMenu = false,
                DefaultMenuItemBGColor = "#63ad85",
                DefaultMenuItemTextColor = "#FFFFFF",
                TenantIdentifierID = CompanyTenantIdentifierID
            };
            _context.Menus.Add(AllPOSMenu);
            // One SaveChangesAsync per menu, so the menu exists in the database before the next
            // step runs.
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// These three menus are flagged as user-defined, and no TenantIdentifierID is set on them
        /// here, unlike the system menu.
        /// </summary>
        private async Task SeedUserDefinedMenu()
        {
            var MainMenu = new Menu
            {
                Name = "Main Menu",
                CreatedOn = DateTime.Now,
                IsUserDefinedMenu = true,
                DefaultMenuItemBGColor = "#63ad85",
                DefaultMenuItemTextColor = "#FFFFFF"
            };

            var BarMenu = new Menu
            {
                Name = "Bar Menu",
                CreatedOn = DateTime.Now,
                IsUserDefinedMenu = true,
                DefaultMenuItemBGColor = "#63ad85",
                DefaultMenuItemTextColor = "#FFFFFF"
            };

            var DevMenu = new Menu
            {
                Name = "DEV Menu",
                CreatedOn = DateTime.Now,
                IsUserDefinedMenu = true,
                DefaultMenuItemBGColor = "#63ad85",
                DefaultMenuItemTextColor = "#FFFFFF"
            };
            
            // All three are added and written in a single SaveChangesAsync.
            _context.Menus.AddRange(MainMenu, BarMenu, DevMenu);
            await _context.SaveChangesAsync();
            Console.WriteLine("Seed User-Defined Menu Complete");
        }
    }
}
