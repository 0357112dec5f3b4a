using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Tests
{
    /// <summary>
    /// The program on a fresh main and Hangfire database, set up through its own ISetupService.LocalSetup on the location
    /// that SeedCore seeds; a second location made through ILocationService carries a real key for signing tokens.
    /// SettingHelper writes appsettings.json in the current directory: the fixture copies the file into a folder of its own,
    /// makes it the current directory and the host's content root (so runs in other processes do not share it), and goes back on dispose.
    /// </summary>
    public class SetUpProgram : WebApplicationFactory<Program>, IAsyncLifetime
    {
        /// <summary>The location SeedCore seeds (DefaultDbContextInitializer's default LocationID).</summary>
        public static readonly Guid SeededLocationID = new Guid("5e7d9871-d47d-4041-96c5-a6685bf605dc");
        public const string AdminEmail = "admin@pos.example";

        public readonly string ConnectionString = TestDatabase.NewConnectionString("program");
        public readonly string HangfireConnectionString = TestDatabase.NewConnectionString("program_hf");
        public readonly string SettingsFolder = Path.Combine(Path.GetTempPath(), "zt_settings_" + Guid.NewGuid().ToString("N"));
        public string SettingsFile => Path.Combine(SettingsFolder, "appsettings.json");

        public Guid CompanyID { get; private set; }
        public Guid LocationID { get; private set; }
        public Guid CompanyTenantID { get; private set; }
        public Guid LocationTenantID { get; private set; }
        /// <summary>The location with a real key, at which TokenAsync signs in.</summary>
        public Guid KeyLocationTenantID { get; private set; }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(SettingsFolder);
            builder.UseSetting("ConnectionStrings:DefaultConnection", ConnectionString);
            builder.UseSetting("ConnectionStrings:HangfireConnection", HangfireConnectionString);
        }

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(SettingsFolder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), SettingsFile);
            Directory.SetCurrentDirectory(SettingsFolder);
            using (var scope = Services.CreateScope())
            {
                await scope.ServiceProvider.GetRequiredService<ISetupService>().PrepareInitialDatabase();
                // LocalSetup first looks its location up, and PrepareInitialDatabase makes only the schema: SeedCore seeds the
                // default company, location and tenant ids, which LocalSetup then clears and seeds again.
                await scope.ServiceProvider.GetRequiredService<IDefaultDbContextInitializer>().SeedCore();
            }
            using (var scope = Services.CreateScope())
            {
                await scope.ServiceProvider.GetRequiredService<ISetupService>().LocalSetup(SeededLocationID);
            }
            using (var scope = Services.CreateScope())
            {
                var ids = await scope.ServiceProvider.GetRequiredService<ITenantIdentifierService>().GetAllTenantIdentifiersOfLocation(SeededLocationID);
                var company = ids.Single(i => i.LocationID == null);
                (CompanyID, CompanyTenantID) = (company.CompanyID.Value, company.TenantIdentifierID);
                (LocationID, LocationTenantID) = (SeededLocationID, ids.Single(i => i.LocationID == SeededLocationID).TenantIdentifierID);

                var subDomain = "key-" + Guid.NewGuid().ToString("N");
                await scope.ServiceProvider.GetRequiredService<ILocationService>().Create(
                    new LocationContract { Name = "Key Branch", CompanyID = CompanyID, Email = "key@pos.example", Active = true }, subDomain);
                KeyLocationTenantID = (await scope.ServiceProvider.GetRequiredService<DefaultDbContext>().TenantIdentifiers.SingleAsync(t => t.SubDomain == subDomain)).TenantIdentifierID;
            }
            // SettingHelper's writes reach the host through reloadOnChange.
            var configuration = Services.GetRequiredService<IConfiguration>();
            for (int i = 0; i < 100 && configuration["TenantIdentifier:LocationTenantID"] != LocationTenantID.ToString(); i++)
                await Task.Delay(100);
        }

        public async Task<string> TokenAsync(string email = null)
        {
            using var scope = Services.CreateScope();
            var user = await scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>().FindByEmailAsync(email ?? AdminEmail);
            return (await scope.ServiceProvider.GetRequiredService<IAuthService>().ValidateAndGenerateToken(user, KeyLocationTenantID)).Token;
        }

        /// <summary>A container scope whose current HttpContext carries the token as the program's JWT handler reads it.</summary>
        public IServiceScope CreateScope(string token = null)
        {
            var scope = Services.CreateScope();
            var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
            if (token != null)
            {
                context.Request.Headers.Authorization = "Bearer " + token;
                var result = context.AuthenticateAsync(JwtBearerDefaults.AuthenticationScheme).GetAwaiter().GetResult();
                if (!result.Succeeded)
                    throw new InvalidOperationException("Token refused", result.Failure);
                context.User = result.Principal;
            }
            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
            return scope;
        }

        async Task IAsyncLifetime.DisposeAsync()
        {
            await base.DisposeAsync();
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Directory.Delete(SettingsFolder, true);
            foreach (var connection in new[] { ConnectionString, HangfireConnectionString })
            {
                using var db = new PostgreSqlDbContext(new DbContextOptionsBuilder<PostgreSqlDbContext>().UseNpgsql(connection).Options, new DbContextEventListener());
                db.Database.EnsureDeleted();
            }
        }
    }
}
