/*
 * Exercises the local API's services for companies, locations, opening hours, fulfilment types,
 * tenants, setup codes, customers, employees, addresses and countries against the shared
 * SetUpProgram fixture. Each test opens its own DI scopes, so reads after a write in a new scope
 * go through a fresh DbContext. NewLocation creates a location through ILocationService under a
 * unique subdomain and returns it with its tenant, so most tests work on a location of their own
 * while the fixture's company and location stay shared. Results are checked both through service
 * return values and directly in DefaultDbContext. Refused paths are covered too: unknown ids give
 * 0 or null or throw NotFoundException, and forbidden input throws InvalidActionException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 10 groups 3 and 4: company and locations, people.</summary>
    [Collection("Serilog")]
    public class CompanyAndPeopleTests : IClassFixture<SetUpProgram>
    {
        private readonly SetUpProgram _fx;

        public CompanyAndPeopleTests(SetUpProgram fx) => _fx = fx;

        /// <summary>
        /// Resolves a required service from the given scope, to keep the service calls short.
        /// </summary>
        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>A location made through ILocationService (real key, seeded data): its id and tenant id.</summary>
        private async Task<(Guid Location, Guid Tenant)> NewLocation(string subDomain, bool copy = false)
        {
            using var s = _fx.CreateScope();
            // Create returns the number of locations added, so exactly one is expected; copy with
            // the fixture's location as source makes it copy that location's rows.
            Assert.Equal(1, await S<ILocationService>(s).Create(new LocationContract { Name = subDomain, CompanyID = _fx.CompanyID, Active = true }, subDomain, copy, _fx.LocationID));
            // Each caller passes a subdomain no other test uses, so SingleAsync finds the tenant
            // that Create just made.
            var tenant = await S<DefaultDbContext>(s).TenantIdentifiers.SingleAsync(t => t.SubDomain == subDomain);
            return (tenant.LocationID.Value, tenant.TenantIdentifierID);
        }

        [Fact]
        public async Task Company_UpdateWritesNameAndAddress_AndAnUnknownIdChangesNothing()
        {
            CompanyContract company;
            using (var s = _fx.CreateScope())
            {
                company = await S<ICompanyService>(s).GetCurrentCompany();
                (company.Name, company.AddressID) = ("Renamed Co", Guid.NewGuid());
                // Loads the stored address when the current company contract carries none, so the
                // city can be set on it below.
                company.Address ??= await S<IAddressService>(s).GetAddressAsync(S<DefaultDbContext>(s).Companies.Single(c => c.CompanyID == company.CompanyID).AddressID ?? Guid.Empty);
                (company.Address.City, company.Address.AddressID) = ("Lyon", Guid.NewGuid());
                // Name, address id and the address's own id are all replaced; the stored AddressID
                // is expected to end up as the new id the contract carried.
                await S<ICompanyService>(s).Update(company.CompanyID, company);
                // An update for an id that has no company must add nothing; the assert checks no
                // company named Nobody exists.
                await S<ICompanyService>(s).Update(Guid.NewGuid(), new CompanyContract { Name = "Nobody" });
            }
            using (var s = _fx.CreateScope())
            {
                var stored = S<DefaultDbContext>(s).Companies.Include(c => c.Address).Single(c => c.CompanyID == company.CompanyID);
                // One tuple compares name, city and address id, so a failure shows all three
                // together.
                Assert.Equal(("Renamed Co", "Lyon", company.Address.AddressID), (stored.Name, stored.Address.City, stored.AddressID.Value));
                Assert.DoesNotContain(S<DefaultDbContext>(s).Companies, c => c.Name == "Nobody");
            }
        }

        [Fact]
        public async Task Location_CreateGivesAKeyAndATenantAndSeedsIt_AndRefusesATakenSubdomain()
        {
            var (north, tenant) = await NewLocation("north");
            using var s = _fx.CreateScope();
            var db = S<DefaultDbContext>(s);
            var location = db.Locations.Single(l => l.LocationID == north);
            // The key decodes to 32 bytes and the IV to 16, and the location is linked to the
            // tenant made with it.
            Assert.Equal((32, 16, tenant), (Convert.FromBase64String(location.EncryptionKey).Length, Convert.FromBase64String(location.EncryptionIV).Length, location.TenantIdentifierID.Value));
            // The taken subdomain in upper case is refused, so the check ignores case.
            await Assert.ThrowsAsync<InvalidActionException>(() => S<ILocationService>(s).Create(new LocationContract { Name = "N", CompanyID = _fx.CompanyID }, "NORTH"));
            // Seeding gives the new tenant its fulfilment-type rows.
            Assert.NotEmpty(db.LocationOrderFulfillmentTypes.Where(f => f.TenantIdentifierID == tenant));
        }

        [Fact]
        public async Task Location_CopyGetsItsOwnCopiesOfTheSourcesLocationRows_ButNoClientsOrTerminals()
        {
            // Counts per tenant, in this order: operational, payment and service-charge settings,
            // schedule days, fulfilment types, location items, clients and POS terminals; only the
            // last two must be left out of a copy.
            async Task<int[]> Rows(Guid tenant)
            {
                using var s = _fx.CreateScope();
                var db = S<DefaultDbContext>(s);
                return new[] { await db.OperationalSettings.CountAsync(r => r.TenantIdentifierID == tenant), await db.PaymentSettings.CountAsync(r => r.TenantIdentifierID == tenant),
                    await db.ServiceChargeSettings.CountAsync(r => r.TenantIdentifierID == tenant), await db.LocationTimeScheduleDaysOfWeeks.CountAsync(r => r.TenantIdentifierID == tenant),
                    await db.LocationOrderFulfillmentTypes.CountAsync(r => r.TenantIdentifierID == tenant), await db.LocationItems.CountAsync(r => r.TenantIdentifierID == tenant),
                    await db.Clients.CountAsync(r => r.TenantIdentifierID == tenant), await db.PosTerminals.CountAsync(r => r.TenantIdentifierID == tenant) };
            }
            using (var s = _fx.CreateScope())
            {
                // Gives the source schedule days and, with the rows added below, a client, a
                // terminal and a location item, so every count is non-zero.
                await S<ILocationTimeService>(s).UpdateWithRequest(_fx.LocationID, new[] { new LocationTimeScheduleDaysOfWeekContract { DaysOfWeek = "6,7", IsOpen = true, LocationTimeScheduleHours = new List<LocationTimeScheduleHourContract>() } });
                var db = S<DefaultDbContext>(s);
                var client = new Client { Name = "Till", TenantIdentifierID = _fx.LocationTenantID };
                // The terminal points at the client through the ClientID held on the new client
                // object, and all three rows are saved together.
                db.AddRange(client, new PosTerminal { ClientID = client.ClientID, TenantIdentifierID = _fx.LocationTenantID }, new LocationItem { ItemID = db.Items.First().ItemID, TenantIdentifierID = _fx.LocationTenantID });
                await db.SaveChangesAsync();
            }
            var source = await Rows(_fx.LocationTenantID);
            var (_, copyTenant) = await NewLocation("copied", true);
            // Copying must leave the source's counts unchanged.
            Assert.Equal(source, await Rows(_fx.LocationTenantID));
            // The copy's first six counts must equal the source's and the last two must be zero;
            // for example a source of {1,2,1,1,3,1,1,1} expects {1,2,1,1,3,1,0,0}.
            Assert.Equal(source[..6].Append(0).Append(0), await Rows(copyTenant));
            // With a zero anywhere in the source, a missing copy could still match, so the source
            // must have no zero counts.
            Assert.DoesNotContain(0, source);
        }

        [Fact]
        public async Task Location_UpdateKeepsTheCompany_SearchFindsIt_DeleteHidesIt()
        {
            var (id, _) = await NewLocation("south");
            using (var s = _fx.CreateScope())
            {
                var locations = S<ILocationService>(s);
                var addresses = S<IAddressService>(s);
                var country = (await S<ICountryService>(s).GetCountriesAsync(null)).First().CountryID;
                // Gives the new location its own address before the update.
                await addresses.InsertEntityAddress(id, new AddressContract { AddressLine1 = "4 Quay", City = "Lorient", PostalCode = "56100", CountryID = country }, AddressEntityType.Location);
                // A separate address whose id is then sent with the location update.
                await addresses.CreateAddressAsync(new AddressContract { AddressLine1 = "5 Quay", City = "Rennes", PostalCode = "35000", CountryID = country });
                var contract = await locations.Get(id);
                (contract.Name, contract.CompanyID) = ("South Side", Guid.NewGuid());
                // An address sent with another address's id still updates the location's own address.
                contract.Address = (await addresses.GetAddressesAsync(new DataRequest<Address> { Where = a => a.City == "Rennes" })).Single();
                contract.Address.City = "Auray";
                // Update returns the number of rows written; for an unknown location it returns 0.
                Assert.True(await locations.Update(id, contract) > 0);
                Assert.Equal(0, await locations.Update(Guid.NewGuid(), contract));
            }
            using (var s = _fx.CreateScope())
            {
                var db = S<DefaultDbContext>(s);
                // The location's own address now reads Auray, and the Rennes address is left
                // alone, still counted once.
                Assert.Equal(("Auray", 1), (db.Locations.Include(l => l.Address).Single(l => l.LocationID == id).Address.City, db.Addresses.Count(a => a.City == "Rennes")));
                var locations = S<ILocationService>(s);
                var request = new DataRequest<Location> { Where = l => l.Name.StartsWith("South") };
                // The CompanyID sent in the update is not stored: the found location still belongs
                // to the fixture's company.
                Assert.Equal(_fx.CompanyID, (await locations.Search(request)).Single().CompanyID);
                Assert.Equal(1, await locations.SearchCount(request));
                // Delete returns 1 the first time and 0 after, and Get then returns null.
                Assert.Equal(1, await locations.Delete(id));
                Assert.Equal(0, await locations.Delete(id));
                Assert.Null(await locations.Get(id));
            }
        }

        [Fact]
        public async Task Location_OfACompanyUserListsTheCompanysLocations_AndOfALocationUserOnlyItsOwn()
        {
            // Runs once with a user on the company tenant and once with a user on the fixture's
            // location tenant.
            foreach (var (email, tenant) in new[] { ("company.user@pos.example", _fx.CompanyTenantID), ("location.user@pos.example", _fx.LocationTenantID) })
            {
                // Users are created directly through UserManager so their tenant can be set.
                using (var s = _fx.CreateScope())
                    Assert.True((await S<UserManager<ApplicationUser>>(s).CreateAsync(new ApplicationUser { UserName = email, Email = email, EmailConfirmed = true, CompanyID = _fx.CompanyID, TenantIdentifierID = tenant })).Succeeded);
                // The scope carries the new user's token, so the service treats that user as the
                // current one.
                using (var s = _fx.CreateScope(await _fx.TokenAsync(email)))
                {
                    var setting = await S<ILocationService>(s).GetLocationCurrentUser();
                    Assert.Equal(tenant == _fx.CompanyTenantID, setting.IsCompanyUser);
                    // Both users see the fixture's location together with its fulfilment types.
                    Assert.Contains(setting.Locations, l => l.Location.LocationID == _fx.LocationID && l.LocationOrderFulfillments.Count > 0);
                    // Only the company user sees more than one location, since the other tests add
                    // locations to the company.
                    Assert.Equal(setting.IsCompanyUser, setting.Locations.Count > 1);
                }
                // Removed again: the program's CreateUser gives no user a location tenant, and copying a location copies such a user under the same name.
                using (var s = _fx.CreateScope())
                    await S<UserManager<ApplicationUser>>(s).DeleteAsync(await S<UserManager<ApplicationUser>>(s).FindByEmailAsync(email));
            }
        }

        [Fact]
        public async Task SetupCode_ValidatesUntilCleared_ThenTheLocationRefusesANewOne()
        {
            var (location, tenant) = await NewLocation("setup");
            using var s = _fx.CreateScope();
            var setup = S<ILocationSetupService>(s);
            // The first code is generated only to be replaced by the second one.
            var replaced = await setup.GenerateSetupCode(location);
            var code = await setup.GenerateSetupCode(location);
            // Codes are six digits with no leading zero.
            Assert.Matches("^[1-9][0-9]{5}$", code.Code);
            Assert.False((await setup.ValidateSetupCode(replaced.Code)).IsValid);
            var app = await setup.ValidateSetupCode(code.Code);
            Assert.Equal((true, tenant, _fx.CompanyTenantID, _fx.CompanyID), (app.IsValid, app.LocationTenantIdentifierID, app.CompanyTenantIdentifierID, app.CompanyID));
            // Clearing completes the setup; after it the code no longer validates and the location
            // refuses to generate another.
            Assert.True(await setup.ClearCompleteSetupCode(app.LocationSetupID));
            Assert.False((await setup.ValidateSetupCode(code.Code)).IsValid);
            await Assert.ThrowsAsync<InvalidActionException>(() => setup.GenerateSetupCode(location));
            // Clearing an unknown setup id throws instead of returning false.
            await Assert.ThrowsAsync<InvalidActionException>(() => setup.ClearCompleteSetupCode(Guid.NewGuid()));
        }

        [Fact]
        public async Task SetupCode_ExpiredIsRefusedAndRemoved()
        {
            var (location, _) = await NewLocation("expired");
            using var s = _fx.CreateScope();
            var setup = S<ILocationSetupService>(s);
            // Generated with 0 as its second argument, so the code is already expired when
            // validated.
            var code = await setup.GenerateSetupCode(location, 0);
            Assert.False((await setup.ValidateSetupCode(code.Code)).IsValid);
            // Refusing the expired code also removes it: Get finds no setup for the location.
            Assert.Null(await setup.Get(location));
        }

        [Fact]
        public async Task OpeningHours_ANewDayAndANewHourAreStored_AndAnUnknownLocationIsRefused()
        {
            var (location, _) = await NewLocation("hours");
            using (var s = _fx.CreateScope())
            {
                var hour = new LocationTimeScheduleHourContract { OpenTime = "09:00", CloseTime = "14:00" };
                // One entry covers days 1, 2 and 3 with a single hour range.
                await S<ILocationTimeService>(s).UpdateWithRequest(location, new[] { new LocationTimeScheduleDaysOfWeekContract { DaysOfWeek = "1,2,3", IsOpen = true, LocationTimeScheduleHours = new List<LocationTimeScheduleHourContract> { hour } } });
            }
            using (var s = _fx.CreateScope())
            {
                // Single shows the three days were stored as one entry, which is read back and
                // edited in place.
                var day = (await S<ILocationTimeService>(s).GetDayOfWeekFromLocation(location)).Single();
                day.LocationTimeScheduleHours.Add(new LocationTimeScheduleHourContract { OpenTime = "18:00", CloseTime = "22:00" });
                // An existing hour is changed and a new one added in the same update, and both
                // must be kept.
                day.LocationTimeScheduleHours[0].CloseTime = "15:00";
                await S<ILocationTimeService>(s).UpdateWithRequest(location, new[] { day });
            }
            using (var s = _fx.CreateScope())
            {
                var hours = await S<ILocationTimeService>(s).GetHoursFromLocation(location);
                // Sorted so the assert does not depend on the order the hours are read back in.
                Assert.Equal(new[] { "09:00-15:00", "18:00-22:00" }, hours.Select(h => h.OpenTime + "-" + h.CloseTime).OrderBy(h => h));
                // An unknown location throws instead of returning an empty list.
                await Assert.ThrowsAsync<InvalidActionException>(() => S<ILocationTimeService>(s).GetHoursFromLocation(Guid.NewGuid()));
            }
        }

        [Fact]
        public async Task FulfillmentTypes_OfALocationAreSwitchedCreatedAndDeleted()
        {
            var (location, tenant) = await NewLocation("fulfil");
            List<LocationOrderFulfillmentTypeContract> types;
            LocationOrderFulfillmentTypeContract created;
            using (var s = _fx.CreateScope())
            {
                var service = S<ILocationOrderFulfillmentService>(s);
                types = await service.GetFromLocation(location);
                // A new location starts with at least two fulfilment types, all of them active.
                Assert.True(types.Count >= 2 && types.All(t => t.IsActive));
                // Switched off in two ways: SetActive on the first type, and Update with the
                // edited contract on the second.
                await service.SetActive(types[0].LocationOrderFulfillmentTypeID, false);
                types[1].IsActive = false;
                await service.Update(new[] { types[1] });
                // A third row reusing the first type, created active.
                created = await service.Create(new LocationOrderFulfillmentTypeContract { OrderFulfillmentTypeID = types[0].OrderFulfillmentTypeID, TenantIdentifierID = tenant, IsActive = true });
                // A contract without an id leaves each new row the key it gives itself.
                var second = await service.Create(new LocationOrderFulfillmentTypeContract { OrderFulfillmentTypeID = types[1].OrderFulfillmentTypeID, TenantIdentifierID = tenant });
                Assert.DoesNotContain(Guid.Empty, new[] { created.LocationOrderFulfillmentTypeID, second.LocationOrderFulfillmentTypeID });
                Assert.NotEqual(created.LocationOrderFulfillmentTypeID, second.LocationOrderFulfillmentTypeID);
                // The second created row is removed straight away.
                await service.Delete(second.LocationOrderFulfillmentTypeID);
            }
            using (var s = _fx.CreateScope())
            {
                var service = S<ILocationOrderFulfillmentService>(s);
                var stored = (await service.GetFromLocation(location)).ToDictionary(t => t.LocationOrderFulfillmentTypeID, t => t.IsActive);
                // Both switched-off types read back inactive and the created row active.
                Assert.Equal((false, false, true), (stored[types[0].LocationOrderFulfillmentTypeID], stored[types[1].LocationOrderFulfillmentTypeID], stored[created.LocationOrderFulfillmentTypeID]));
                await service.Delete(created.LocationOrderFulfillmentTypeID);
                // With both created rows deleted, the count is back to the original types.
                Assert.Equal(types.Count, (await service.GetFromLocation(location)).Count);
            }
        }

        [Fact]
        public async Task TenantIdentifiers_OfALocationAddTheCompanys_AndUnknownIdsAreNotFound()
        {
            using var s = _fx.CreateScope();
            var service = S<ITenantIdentifierService>(s);
            // A location's list holds its own tenant and its company's tenant, and nothing else.
            var all = await service.GetAllTenantIdentifiersOfLocation(_fx.LocationID);
            Assert.Equal(new[] { _fx.CompanyTenantID, _fx.LocationTenantID }.OrderBy(t => t), all.Select(t => t.TenantIdentifierID).OrderBy(t => t));
            Assert.Equal(_fx.LocationTenantID, (await service.GetTenantIdentifierOfLocation(_fx.LocationID)).TenantIdentifierID);
            Assert.Equal(_fx.LocationID, (await service.GetTenantIdentifier(_fx.LocationTenantID)).LocationID);
            // All three lookups throw NotFoundException for an unknown id instead of returning
            // null.
            await Assert.ThrowsAsync<NotFoundException>(() => service.GetAllTenantIdentifiersOfLocation(Guid.NewGuid()));
            await Assert.ThrowsAsync<NotFoundException>(() => service.GetTenantIdentifierOfLocation(Guid.NewGuid()));
            await Assert.ThrowsAsync<NotFoundException>(() => service.GetTenantIdentifier(Guid.NewGuid()));
        }

        [Fact]
        public async Task LocalCompanyAndLocation_EachBecomeATenant_AndTheSecretKeyIsTheTenantIdUnderTheLocationKey()
        {
            var (keyed, keyedTenant) = await NewLocation("secret");
            using var s = _fx.CreateScope();
            var db = S<DefaultDbContext>(s);
            // The local services give the company and the location each a tenant row: the
            // company's without a LocationID, the location's with it.
            var company = await S<ILocalCompanyService>(s).Create(new CompanyContract { Name = "Other Co", IsActive = true });
            var location = await S<ILocalLocationService>(s).Create(new LocationContract { Name = "Other", CompanyID = company.CompanyID });
            Assert.Single(db.TenantIdentifiers.Where(t => t.CompanyID == company.CompanyID && t.LocationID == null));
            Assert.Single(db.TenantIdentifiers.Where(t => t.CompanyID == company.CompanyID && t.LocationID == location.LocationID));

            var keys = S<ITenantSecretKeyService>(s);
            var stored = db.Locations.Single(l => l.LocationID == keyed);
            // The secret is the tenant id encrypted with the location's key and IV, so decrypting
            // it with the same stored values gives the id back.
            var secret = keys.GetTenantSecretKey(keyedTenant);
            Assert.Equal(keyedTenant.ToString(), Encryption.Decrypt(secret, new EncryptionOptions { Key = stored.EncryptionKey, IV = stored.EncryptionIV }));
            // Another tenant's secret differs.
            Assert.NotEqual(secret, keys.GetTenantSecretKey(_fx.KeyLocationTenantID));
            // An unknown tenant gets an empty string, not an exception.
            Assert.Equal("", keys.GetTenantSecretKey(Guid.NewGuid()));
            // DecryptSecure replaces the value of the ref variable with the plain text.
            Encryption.DecryptSecure(ref secret, new EncryptionOptions { Key = stored.EncryptionKey, IV = stored.EncryptionIV });
            Assert.Equal(keyedTenant.ToString(), secret);
        }

        [Fact]
        public async Task Customer_IsCreatedFoundUpdatedAndDeleted_AndANewOneMayNotBringAnId()
        {
            using var s = _fx.CreateScope();
            var customers = S<ICustomerService>(s);
            // Create returns 1 for one new customer; a contract that already carries a CustomerID
            // is refused.
            Assert.Equal(1, await customers.CreateCustomerAsync(new CustomerContract { GivenName = "Ada", FamilyName = "Byron", CompanyID = _fx.CompanyID, IsActive = true }));
            await Assert.ThrowsAsync<InvalidActionException>(() => customers.CreateCustomerAsync(new CustomerContract { CustomerID = Guid.NewGuid(), GivenName = "X", FamilyName = "Y", CompanyID = _fx.CompanyID }));
            var request = new DataRequest<Customer> { Where = c => c.FamilyName == "Byron" };
            var ada = (await customers.GetCustomersAsync(request)).Single();
            ada.PreferredName = "Countess";
            Assert.Equal(1, await customers.UpdateCustomerAsync(ada));
            // A contract that matches no customer writes nothing and returns 0.
            Assert.Equal(0, await customers.UpdateCustomerAsync(new CustomerContract { GivenName = "Nobody" }));
            Assert.Equal("Countess", (await customers.GetCustomerAsync(ada.CustomerID)).PreferredName);
            Assert.Equal(1, await customers.DeleteCustomerAsync(ada.CustomerID));
            Assert.Equal(0, await customers.DeleteCustomerAsync(Guid.NewGuid()));
            // After the delete, the same filter finds no rows.
            Assert.Equal(0, await customers.GetCustomersCountAsync(request));
        }

        [Fact]
        public async Task Employee_TheFirstManagesThemself_TheNextIsCreatedFoundUpdatedAndDeleted()
        {
            EmployeeContract grace;
            var request = new DataRequest<Employee> { Where = e => e.FamilyName == "Hopper" };
            using (var s = _fx.CreateScope())
            {
                var employees = S<IEmployeeService>(s);
                // Both employees are tied to the fixture's admin user.
                var user = (await S<UserManager<ApplicationUser>>(s).FindByEmailAsync(SetUpProgram.AdminEmail)).Id;
                // Every employee has a manager: the first one manages themself.
                var boss = Guid.NewGuid();
                // Setting ManagerID to its own EmployeeID lets the first employee exist without
                // another manager row.
                Assert.Equal(1, await employees.CreateEmployeeAsync(new EmployeeContract { EmployeeID = boss, ManagerID = boss, GivenName = "Top", FamilyName = "Boss", ApplicationUserID = user, PrimaryLocation = _fx.CompanyID }));
                // No EmployeeID is given, so the new row is found again by searching on the family
                // name.
                Assert.Equal(1, await employees.CreateEmployeeAsync(new EmployeeContract { GivenName = "Grace", FamilyName = "Hopper", ApplicationUserID = user, PrimaryLocation = _fx.CompanyID, ManagerID = boss, IsActive = true }));
                grace = (await employees.GetEmployeesAsync(request)).Single();
                grace.WorkEmail = "grace@pos.example";
                Assert.Equal(1, await employees.UpdateEmployeeAsync(grace));
                // An empty contract matches no employee and returns 0.
                Assert.Equal(0, await employees.UpdateEmployeeAsync(new EmployeeContract()));
                // The second employee's new email is stored, and the first still manages itself.
                Assert.Equal(("grace@pos.example", boss), ((await employees.GetEmployeeAsync(grace.EmployeeID)).WorkEmail, (await employees.GetEmployeeAsync(boss)).ManagerID));
            }
            using (var s = _fx.CreateScope())
            {
                // Deleted through a new scope, using the contract read earlier.
                Assert.Equal(1, await S<IEmployeeService>(s).DeleteEmployeeAsync(grace));
                Assert.Equal(0, await S<IEmployeeService>(s).GetEmployeesCountAsync(request));
            }
        }

        [Fact]
        public async Task Address_IsLinkedToACustomerAndALocation_UpdatedAndDeleted()
        {
            var (location, _) = await NewLocation("address");
            using var s = _fx.CreateScope();
            var addresses = S<IAddressService>(s);
            var db = S<DefaultDbContext>(s);
            var country = (await S<ICountryService>(s).GetCountriesAsync(null)).First().CountryID;
            var customer = db.Customers.First().CustomerID;
            // InsertEntityAddress creates an address and links it to the customer or the location,
            // depending on the entity type.
            await addresses.InsertEntityAddress(customer, new AddressContract { AddressLine1 = "1 Quay", City = "Nantes", PostalCode = "44000", CountryID = country }, AddressEntityType.Customer);
            await addresses.InsertEntityAddress(location, new AddressContract { AddressLine1 = "2 Quay", City = "Brest", PostalCode = "29200", CountryID = country }, AddressEntityType.Location);
            // A new address that brings its own id is refused.
            await Assert.ThrowsAsync<InvalidActionException>(() => addresses.CreateAddressAsync(new AddressContract { AddressID = Guid.NewGuid() }));
            Assert.Equal("Nantes", (await addresses.GetAddressAsync(db.CustomerAddresses.Single(c => c.CustomerID == customer).AddressID)).City);
            // Finds the address linked to the new location; Single shows there is only one.
            var atLocation = addresses.GetSearchAddressesWithLocations(new DataRequest<Address>(), location).Single();
            atLocation.City = "Quimper";
            // Update returns 1, and the count below confirms the new city was stored.
            Assert.Equal(1, await addresses.UpdateAddressAsync(atLocation));
            Assert.Equal(1, await addresses.GetSearchAddressesCountAsync(new DataRequest<Address> { Where = a => a.City == "Quimper" }));

            Assert.Equal(1, await addresses.CreateAddressAsync(new AddressContract { AddressLine1 = "3 Quay", City = "Vannes", PostalCode = "56000", CountryID = country }));
            var vannes = (await addresses.GetAddressesAsync(new DataRequest<Address> { Where = a => a.City == "Vannes" })).Single();
            // Delete returns 1, and the filtered count then finds no rows.
            Assert.Equal(1, await addresses.DeleteAddressAsync(vannes.AddressID));
            Assert.Equal(0, await addresses.GetAddressesCountAsync(new DataRequest<Address> { Where = a => a.City == "Vannes" }));
        }

        [Fact]
        public async Task Countries_FollowTheRequestsFilterAndPage_AndOneIsFoundByItsKey()
        {
            using var s = _fx.CreateScope();
            var countries = S<ICountryService>(s);
            // A null request returns every country.
            var all = await countries.GetCountriesAsync(null);
            Assert.True(all.Count > 1);
            // Where and Take from the request are each applied.
            Assert.Equal(all[1].Name, (await countries.GetCountriesAsync(new DataRequest<Country> { Where = c => c.CountryID == all[1].CountryID })).Single().Name);
            Assert.Single(await countries.GetCountriesAsync(new DataRequest<Country> { Take = 1 }));
            Assert.Equal(all[1].Name, (await countries.GetCountryAsync(all[1].CountryID)).Name);
            // An unknown key such as -1 gives null.
            Assert.Null(await countries.GetCountryAsync(-1));
        }
    }
}
