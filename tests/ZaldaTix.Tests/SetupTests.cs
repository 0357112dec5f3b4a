/*
 * Exercises the setup service and the JSON settings file against one shared SetUpProgram fixture,
 * which has already prepared the database and run the local setup before any test here starts.
 * Most tests check results by re-reading the settings file from disk. SetStatusAndWait is the
 * exception: it waits until the reloaded IConfiguration shows a new import status, because the
 * service reads that status from configuration. The fixture is shared by every test in the class,
 * so the import status, the Probe section and the URLs written here persist between tests, and
 * each test sets the state it depends on itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;
using ZaldaTix.Local.API;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another, so these tests never run in
    /// parallel with other classes marked "Serilog".
    /// </summary>
    [Collection("Serilog")]
    public class SetupTests : IClassFixture<SetUpProgram>
    {
        private readonly SetUpProgram _program;

        public SetupTests(SetUpProgram program) => _program = program;

        /// <summary>
        /// The file is parsed again on every call, so each read sees the latest write and no stale
        /// copy is kept.
        /// </summary>
        private JObject Settings() => JObject.Parse(File.ReadAllText(_program.SettingsFile));

        private ISetupService Setup(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<ISetupService>();

        /// <summary>
        /// Polls at most 100 times at 100 ms, about 10 seconds, until the configuration reload
        /// shows the status. On timeout it returns without error, so the following assertion is
        /// what fails.
        /// </summary>
        private async Task SetStatusAndWait(string status)
        {
            AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = status });
            var configuration = _program.Services.GetRequiredService<IConfiguration>();
            for (int i = 0; i < 100 && configuration["DataImportStatus:Status"] != status; i++)
                await Task.Delay(100);
        }

        [Fact]
        public async Task PrepareInitialDatabase_RefusesWhenTheDatabaseExists()
        {
            using var scope = _program.CreateScope();
            // The fixture has already built the database, so a second initial preparation must be
            // refused.
            await Assert.ThrowsAsync<InvalidActionException>(() => Setup(scope).PrepareInitialDatabase());
        }

        [Fact]
        public async Task LocalSetup_SeedsTheLocation_AndWritesTenantIdsToSettings()
        {
            using var scope = _program.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            Assert.Equal("Valdezo", (await db.Companies.SingleAsync(c => c.CompanyID == _program.CompanyID)).Name);
            Assert.Equal(_program.CompanyID, (await db.Locations.SingleAsync(l => l.LocationID == _program.LocationID)).CompanyID);
            var admin = await scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>().FindByEmailAsync(SetUpProgram.AdminEmail);
            Assert.Contains("Admin", await scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>().GetRolesAsync(admin));
            // xUnit's Subset checks that the second set lies inside the first, so all three roles
            // must exist and extra roles are allowed.
            Assert.Subset(db.Roles.Select(r => r.Name).ToHashSet(), new[] { "Admin", "Cashier", "Owner" }.ToHashSet());
            Assert.True(await db.Items.CountAsync() > 1 && await db.ItemCategories.AnyAsync() && await db.MenuItems.AnyAsync());
            Assert.Subset(db.Menus.Select(m => m.Name).ToHashSet(), new[] { "All", "Main Menu" }.ToHashSet());
            var setup = await db.LocationSetups.SingleAsync(s => s.LocationID == _program.LocationID);
            Assert.True(setup.SetupComplete && setup.Code == "LocalSetup" && setup.TenantIdentifierID == _program.LocationTenantID);

            var tenant = Settings()["TenantIdentifier"];
            // The key order matches the order of the fixture values; the Guid cast parses each
            // stored string.
            Assert.Equal(new[] { _program.CompanyID, _program.LocationID, _program.CompanyTenantID, _program.LocationTenantID },
                new[] { "CompanyID", "LocationID", "CompanyTenantID", "LocationTenantID" }.Select(k => (Guid)tenant[k]));
            // Local setup leaves both data sync and the message queue disabled.
            Assert.False((bool)Settings()["DataSync"]["Enable"] || (bool)Settings()["MessageQueue"]["Enable"]);
        }

        [Fact]
        public async Task IsSetup_OnlyWhenUpToDate_AndAFailedImportResetsToNotSync()
        {
            await SetStatusAndWait(DataImportStatus.UpToDate);
            using (var scope = _program.CreateScope())
            {
                Assert.Equal(DataImportStatus.UpToDate, Setup(scope).GetDataSyncStatus());
                Assert.True(Setup(scope).IsSetup());
            }
            await SetStatusAndWait(DataImportStatus.Fail);
            using (var scope = _program.CreateScope())
            {
                Assert.Equal(DataImportStatus.Fail, Setup(scope).GetDataSyncStatus());
                Assert.False(Setup(scope).IsSetup());
            }
            // Configuration still reported Fail above, yet the file now holds NotSync, so the
            // failed status is reset when it is written to disk.
            Assert.Equal(DataImportStatus.NotSync, (string)Settings()["DataImportStatus"]["Status"]);
        }

        [Fact]
        public void SettingHelper_WritesNullableNumbersAndEnumsAsValues()
        {
            // The second write omits Day, so the merge overwrites Count and On but keeps Day. The
            // enum is stored as its number (Friday is 5), and the nullable values are stored as
            // plain values.
            SettingHelper.AddOrUpdateAppSetting(new { Probe = new { Count = (int?)5, On = (bool?)true, Day = DayOfWeek.Friday } });
            SettingHelper.AddOrUpdateAppSetting(new { Probe = new { Count = (int?)7, On = (bool?)false } });
            var probe = Settings()["Probe"];
            Assert.Equal((7, false, 5), ((int)probe["Count"], (bool)probe["On"], (int)probe["Day"]));
        }

        [Fact]
        public async Task SetCloudAndDataStreamURL_WriteSettings_AndRefuseEmpty()
        {
            using var scope = _program.CreateScope();
            await Setup(scope).SetCloudURL("http://localhost:5081");
            await Setup(scope).SetDataStreamURL("http://localhost:5082");
            Assert.Equal("http://localhost:5081", (string)Settings()["CloudApi"]["URL"]);
            // Cloud uses the key "URL" and the data stream uses "Url"; the two casings differ.
            Assert.Equal("http://localhost:5082", (string)Settings()["DataStream"]["Url"]);
            // An empty string and null are both refused.
            await Assert.ThrowsAsync<ModelInvalidException>(() => Setup(scope).SetCloudURL(""));
            await Assert.ThrowsAsync<ModelInvalidException>(() => Setup(scope).SetDataStreamURL(null));
        }
    }
}
