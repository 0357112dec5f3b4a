/*
 * Tests settings, the time clock, accounts, roles and PIN-based permission checks against the
 * shared fixture database. Several tests change data that other tests read, such as the time clock
 * switch or the cashier role. Each test therefore sets what it needs first and switches back on
 * anything it turned off. Writes and reads often happen in separate scopes, so the assertions see
 * stored values rather than objects a context still tracks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 10 groups 6 and 7: settings, time clock, accounts, roles and permissions.</summary>
    [Collection("Serilog")]
    public class SettingsAndRolesTests : IClassFixture<SetUpProgram>
    {
        /// <summary>
        /// Seeded login names: the cashier holds the sale permission but not company role
        /// management.
        /// </summary>
        private const string Admin = "admin@pos.example", Cashier = "cashier@pos.example";
        /// <summary>
        /// Single-permission sets passed to EnsureHasPermission.
        /// </summary>
        private static readonly ModuleActionPermission[] Sale = { ModuleActionPermission.SALE_SALE }, CompanyRole = { ModuleActionPermission.MANAGE_COMPANY_ROLE };
        private readonly SetUpProgram _fx;

        public SettingsAndRolesTests(SetUpProgram fx) => _fx = fx;

        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// FindByEmailAsync returns null for an unknown email, so this helper works only with
        /// seeded or created users.
        /// </summary>
        private static async Task<Guid> UserId(IServiceScope s, string email) => (await S<UserManager<ApplicationUser>>(s).FindByEmailAsync(email)).Id;

        /// <summary>Every location in the database gets the switch: the services read whichever settings row comes first.</summary>
        private static async Task SetTimeClock(IServiceScope s, bool on)
        {
            var db = S<DefaultDbContext>(s);
            // ForEachAsync loads and tracks every row, so the single SaveChanges writes them all.
            await db.OperationalSettings.ForEachAsync(o => o.TimeClock = on);
            await db.SaveChangesAsync();
        }

        [Fact]
        public async Task GeneralSettings_AreWrittenOntoTheOperationalSetting()
        {
            using (var s = _fx.CreateScope())
            {
                // The service reads whichever settings row comes first: keep the set-up location's alone, as on a shop's server.
                var db = S<DefaultDbContext>(s);
                db.OperationalSettings.RemoveRange(db.OperationalSettings.Where(o => o.TenantIdentifierID != _fx.LocationTenantID));
                await db.SaveChangesAsync();
                await S<IOperationalSettingService>(s).UpsertGeneralSetting(new GeneralSettingContract { Language = "de", LoginTimeOutInMinutes = 20 });
            }
            // A fresh scope reads the saved row rather than the entity the first scope's context
            // still holds.
            using (var s = _fx.CreateScope())
            {
                var setting = S<IOperationalSettingService>(s).GetOperationalSetting();
                Assert.Equal(("de", 20), (setting.Language, setting.LoginTimeOutInMinutes));
            }
        }

        [Fact]
        public async Task Settings_AreStored_AndPinLengthIsFixed()
        {
            using (var s = _fx.CreateScope())
            {
                var operational = S<IOperationalSettingService>(s);
                // The same contract object is reused for both updates, so the second call differs
                // from the stored row only in PIN length.
                var setting = operational.GetOperationalSetting();
                setting.Language = "fr";
                Assert.Equal("fr", (await operational.UpdateOperationalSetting(setting)).Language);
                // The language change was accepted, but raising the PIN length by one is refused,
                // so the PIN length stays fixed once set.
                setting.PinLength++;
                await Assert.ThrowsAsync<InvalidActionException>(() => operational.UpdateOperationalSetting(setting));

                var timeClock = await S<ITimeClockSettingService>(s).Get();
                timeClock.AutoClockOutMinutes = 45;
                // Only the Cashier role is excluded from the time clock; every other role stays
                // included.
                timeClock.RoleContracts.ForEach(r => r.ExcludedTimeClock = r.Name == "Cashier");
                await S<ITimeClockSettingService>(s).Update(timeClock.TimeClockSettingId, timeClock);
                // Updating with an ID that matches no setting is refused with
                // HttpResponseException.
                await Assert.ThrowsAsync<HttpResponseException>(() => S<ITimeClockSettingService>(s).Update(Guid.NewGuid(), timeClock));

                var charges = S<IServiceChargeSettingService>(s);
                var charge = await charges.GetServiceChargeSetting();
                charge.DefaultRate = 12.5;
                charge.ServiceChargeOrderFulfillmentTypes = new[] { 1, 2 }.Select(id => new ServiceChargeOrderFulfillmentTypeContract { OrderFulfillmentTypeID = id }).ToList();
                await charges.CreateOrUpdateServiceChargeSetting(charge.ServiceChargeSettingID, charge);
                // The second save replaces the fulfillment types rather than merging them, so only
                // type 2 remains.
                charge.ServiceChargeOrderFulfillmentTypes.RemoveAt(0);
                charge = await charges.CreateOrUpdateServiceChargeSetting(charge.ServiceChargeSettingID, charge);
                Assert.Equal((12.5, 2), (charge.DefaultRate, charge.ServiceChargeOrderFulfillmentTypes.Single().OrderFulfillmentTypeID));
            }
            using (var s = _fx.CreateScope())
            {
                var timeClock = await S<ITimeClockSettingService>(s).Get();
                Assert.Equal(45, timeClock.AutoClockOutMinutes);
                Assert.True(timeClock.RoleContracts.Single(r => r.Name == "Cashier").ExcludedTimeClock);
                await SetTimeClock(s, true);
                // With the clock switched on, the excluded cashier isn't required to clock in but
                // the admin is.
                Assert.False((await S<ITimeClockService>(s).GetTimeClockDetail(await UserId(s, Cashier), false)).IsRequiredTimeClock);
                Assert.True((await S<ITimeClockService>(s).GetTimeClockDetail(await UserId(s, Admin), false)).IsRequiredTimeClock);
            }
        }

        [Fact]
        public async Task TimeClock_FollowsTheShift_AndRefusesPunchesOutOfTurn()
        {
            using var s = _fx.CreateScope();
            var userId = await UserId(s, Admin);
            var clock = S<ITimeClockService>(s);
            TimeClockContract Punch(TimeClockType type) => new TimeClockContract { ApplicationUserId = userId, Type = type };
            // Checks both that the punch throws and that its message matches exactly.
            async Task Refused(TimeClockType type, string message) => Assert.Equal(message, (await Assert.ThrowsAsync<HttpResponseException>(() => clock.Create(Punch(type)))).Message);

            // With the time clock off, every punch is refused, starting with clock-in.
            await SetTimeClock(s, false);
            await Refused(TimeClockType.ClockIn, "Not allow to clock in.");
            await SetTimeClock(s, true);
            var setting = await S<ITimeClockSettingService>(s).Get();
            // Ordinary breaks are allowed but meal breaks are not, which causes the meal-break
            // refusal below.
            setting.BreakClockOut = true;
            setting.MealBreakClockOut = false;
            await S<ITimeClockSettingService>(s).Update(setting.TimeClockSettingId, setting);

            // Five seconds of slack on each side keep the shift-start check from failing on small
            // timing differences.
            var start = DateTime.UtcNow.AddSeconds(-5);
            await clock.Create(Punch(TimeClockType.ClockIn));
            await Refused(TimeClockType.ClockIn, "Already Clock in.");
            await Refused(TimeClockType.BreakEnd, "Please start break before end break.");
            await Refused(TimeClockType.MealBreakStart, "Not allow to Start Meal Break.");
            await clock.Create(Punch(TimeClockType.BreakStart));
            Assert.Equal(TimeClockType.BreakStart, (await clock.GetTimeClockDetail(userId, false)).LatestStatus);
            // Clocking out straight from a break is accepted. After that, any break punch needs a
            // new clock-in.
            await clock.Create(Punch(TimeClockType.ClockOut));
            await Refused(TimeClockType.BreakStart, "Please Clock in before.");
            var detail = await clock.GetTimeClockDetail(userId, true);
            Assert.Equal(TimeClockType.ClockOut, detail.LatestStatus);
            Assert.InRange(detail.ShiftStartTime.Value, start, DateTime.UtcNow.AddSeconds(5));
            // The shift lasted only seconds, so the first five characters of the worked time are
            // all zero.
            Assert.Equal("00.00", detail.TotalTimeWorkTime.Substring(0, 5));
        }

        [Fact]
        public async Task Accounts_TypesAndAccountsAreKept_AndUnknownIdsChangeNothing()
        {
            using var s = _fx.CreateScope();
            var types = S<IAccountTypeService>(s);
            var accounts = S<IAccountService>(s);
            await types.Create(new AccountTypeUpdateContract { Name = "Tips", Note = "cash" });
            // Create returns nothing useful here, so the new type is found again by its unique
            // name.
            var typeId = (await types.GetMany(new DataRequest<AccountType> { Where = t => t.Name == "Tips" })).Single().AccountTypeID;
            await accounts.Create(new AccountUpdateContract { AccountTypeID = typeId, Name = "Tip jar", Code = "T-1" });
            var accountId = (await accounts.GetMany(new DataRequest<Account> { Where = a => a.Code == "T-1" })).Single().AccountID;
            await accounts.SetActiveStatus(accountId, true);
            await accounts.Update(accountId, new AccountUpdateContract { AccountTypeID = typeId, Name = "Tip box", Code = "T-1" });
            // An update for an unknown ID neither throws nor creates an account.
            await accounts.Update(Guid.NewGuid(), new AccountUpdateContract { AccountTypeID = typeId, Name = "Ghost" });
            await types.Update(typeId, new AccountTypeUpdateContract { Name = "Gratuity" });
            var stored = await accounts.GetOne(accountId);
            // After the type is renamed, exactly one account still points at it. The InActive flag
            // reads true after SetActiveStatus was called with true.
            Assert.Equal(("Tip box", true, 1), (stored.Name, stored.InActive, await accounts.GetCount(new DataRequest<Account> { Where = a => a.AccountTypeID == typeId })));
            Assert.DoesNotContain(await accounts.GetAll(), a => a.Name == "Ghost");
            await accounts.DeleteMany(new[] { accountId });
            // Accounts are deleted before their type. The count check then uses the new type name,
            // which also shows the rename was stored.
            await types.DeleteMany(new[] { typeId });
            Assert.Equal((0, 0), (await types.GetCount(new DataRequest<AccountType> { Where = t => t.Name == "Gratuity" }), await accounts.GetCount(new DataRequest<Account> { Where = a => a.AccountID == accountId })));
        }

        [Fact]
        public async Task Roles_KeepKnownActions_RefuseDuplicateNames_AndFreeDeletedNames()
        {
            using var s = _fx.CreateScope();
            var roles = S<IRoleService>(s);
            // The discount action is looked up by code, so the test doesn't depend on its seeded
            // ID.
            var discountId = S<DefaultDbContext>(s).ModuleActions.Single(a => a.Code == ModuleActionPermission.SALE_DISCOUNT).ModuleActionID;
            // 99999 matches no module action, so it is dropped and only the discount action is
            // kept.
            await roles.CreateRole(new UpdateRoleContract { Name = "Server", IsActive = true, AllowActionIds = new List<int> { discountId, 99999 } });
            var id = (await roles.GetAllRoles()).Single(r => r.Name == "Server").Id;
            Assert.Equal(new[] { discountId }, (await roles.GetRole(id)).AllowActionIds);
            Assert.Equal(new[] { discountId }, await S<IPermissionService>(s).GetCombinedRolePermissionIds(new[] { id }));
            // Role names are compared regardless of case, so "server" clashes with the existing
            // "Server".
            await Assert.ThrowsAsync<HttpResponseException>(() => roles.CreateRole(new UpdateRoleContract { Name = "server" }));
            await roles.UpdateRoleName(id, "Waiter");
            // An empty action list clears every granted action.
            await roles.UpdateRole(id, new UpdateRoleContract { Name = "Waiter", IsActive = true, AllowActionIds = new List<int>() });
            Assert.Empty((await roles.GetRole(id)).AllowActionIds);
            await roles.DeleteRoles(new[] { id });
            await Assert.ThrowsAsync<NotFoundException>(() => roles.GetRole(id));
            // A deleted role's name can be used again, so creating another "Waiter" must not
            // throw.
            await roles.CreateRole(new UpdateRoleContract { Name = "Waiter", IsActive = true });
        }

        [Fact]
        public async Task PermissionModule_FallsBackToThePinOfAUserWhoHasThePermission()
        {
            // Seeded PINs: the cashier 123457 (sales, daily report), the owner 123458 (company roles, role permissions).
            using var s = _fx.CreateScope(await _fx.TokenAsync(Cashier));
            var module = S<IPermissionModule>(s);
            // The cashier's own roles grant sale without any PIN.
            Assert.True((await module.EnsureHasPermission(Sale)).Success);
            Assert.False((await module.EnsureHasPermission(CompanyRole)).Success);
            // A PIN helps only if its user holds the permission. The cashier's own PIN and an
            // unknown PIN both fail, while the owner's PIN succeeds and reports the owner as the
            // inherited user.
            Assert.False((await module.EnsureHasPermission(CompanyRole, "123457")).Success);
            Assert.False((await module.EnsureHasPermission(CompanyRole, "000000")).Success);
            var granted = await module.EnsureHasPermission(CompanyRole, "123458");
            Assert.Equal((true, "owner@pos.example"), (granted.Success, granted.InheritedUser?.Email));
            // Two combined permission IDs match the cashier's seeded sales and daily report
            // actions.
            Assert.Equal(2, (await S<IPermissionService>(s).GetCombinedRolePermissionIds(await UserId(s, Cashier))).Count);
        }

        [Fact]
        public async Task SuperUsers_HoldAllAccessThroughRolesButNotDenied_AndAnUnknownPinOrAWeakPasswordIsRefused()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync(Admin));
            var users = S<IUserService>(s);
            // A role granting action 1 puts its user among the super users, while an explicit deny
            // of the same action keeps the other user out.
            await S<IRoleService>(s).CreateRole(new UpdateRoleContract { Name = "Root", IsActive = true, AllowActionIds = new List<int> { 1 } });
            var root = (await S<IRoleService>(s).GetAllRoles()).Single(r => r.Name == "Root").Id;
            UpdateUserContract New(string name, string password = "Passw0rd!") => new UpdateUserContract { UserName = name, Email = name, FirstName = "x", Password = password, Active = true };
            var (viaRole, denied) = (await users.CreateUser(New("root@pos.example")), await users.CreateUser(New("denied@pos.example")));
            await users.UpsertUserRole(viaRole, new List<Guid> { root }, AccessScope.Location);
            await users.UpsertUserPermission(denied, new List<UpdatePermissionContract> { new UpdatePermissionContract { ModuleActionId = 1, IsAllow = IsAllow.False } }, AccessScope.Location);
            var superUsers = await users.GetSuperUserIds();
            Assert.Contains(viaRole, superUsers);
            Assert.DoesNotContain(denied, superUsers);
            // An unknown PIN gives null rather than an exception.
            Assert.Null(await users.GetModuleActionFromPin("000000"));
            // A weak password is refused before any user row is written, as the database check
            // that follows confirms.
            await Assert.ThrowsAsync<InvalidActionException>(() => users.CreateUser(New("weak@pos.example", "x")));
            Assert.False(S<DefaultDbContext>(s).Users.Any(u => u.UserName == "weak@pos.example"));
        }

        [Fact]
        public async Task Role_MadeInactive_NoLongerGrantsItsActions()
        {
            // Each toggle runs in its own scope and saves, so the token and permission check that
            // follow read the stored state.
            async Task SetCashierRoleActive(bool active)
            {
                using var s = _fx.CreateScope();
                var roles = S<IRoleService>(s);
                var role = await roles.GetRole((await roles.GetAllRoles()).Single(r => r.Name == "Cashier").Id);
                role.IsActive = active;
                await roles.UpdateRole(role.Id, role);
            }
            await SetCashierRoleActive(false);
            // The token is fetched only after the role change, so the login reflects the inactive
            // role.
            using (var s = _fx.CreateScope(await _fx.TokenAsync(Cashier)))
                Assert.False((await S<IPermissionModule>(s).EnsureHasPermission(Sale)).Success);
            // The role is switched back on so later tests sharing the fixture still see the
            // cashier's sale permission.
            await SetCashierRoleActive(true);
            using (var s = _fx.CreateScope(await _fx.TokenAsync(Cashier)))
                Assert.True((await S<IPermissionModule>(s).EnsureHasPermission(Sale)).Success);
        }
    }
}
