/*
 * Boots the whole application through WebApplicationFactory against test databases. Build-time and
 * scope validation are switched on, so any registration that can't be built stops startup. One
 * test resolves every service that the two registration methods add; the other checks the error
 * endpoint's response format.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZaldaTix.Local.API;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.Data.DataContexts;

namespace ZaldaTix.Tests
{
    /// <summary>Program.cs sets the static Serilog logger, so this shares LoggingTests' collection.</summary>
    [Collection("Serilog")]
    public class ProgramStartTests : IClassFixture<ProgramStartTests.Factory>
    {
        public class Factory : WebApplicationFactory<Program>
        {
            protected override void ConfigureWebHost(IWebHostBuilder builder)
            {
                // Both connection strings point at test databases before the host is built.
                builder.UseSetting("ConnectionStrings:DefaultConnection", TestDatabase.NewConnectionString("start"));
                builder.UseSetting("ConnectionStrings:HangfireConnection", TestDatabase.NewConnectionString("start_hf"));
                // ValidateOnBuild makes startup fail on a missing dependency, and ValidateScopes
                // makes resolving a scoped service from the root provider throw.
                builder.UseDefaultServiceProvider(o => { o.ValidateOnBuild = true; o.ValidateScopes = true; });
            }
        }

        private readonly Factory _factory;

        public ProgramStartTests(Factory factory) => _factory = factory;

        [Fact]
        public void Start_ResolvesEveryServiceOf007And004ConfigServices()
        {
            // This collection is never built. It only lists the service types the two methods
            // register, so each one can be resolved from the running app.
            var registered = new ServiceCollection();
            var configuration = _factory.Services.GetRequiredService<IConfiguration>();
            registered.RegisterSharedServices(configuration);
            registered.RegisterServices(configuration);
            using var scope = _factory.Services.CreateScope();
            // Some services (ClientService) read the database when built.
            scope.ServiceProvider.GetRequiredService<IDefaultDbContextInitializer>().EnsureCreated();
            // Open generic definitions are skipped because they can't be resolved without type
            // arguments; Distinct avoids checking a type that is registered more than once.
            foreach (var type in registered.Select(d => d.ServiceType).Where(t => !t.IsGenericTypeDefinition).Distinct())
                Assert.True(scope.ServiceProvider.GetService(type) != null, type.FullName);
        }

        [Fact]
        public async Task Error_AnswersWithProblemReport()
        {
            // Requesting /error directly answers with 500 and a problem-details body.
            var response = await _factory.CreateClient().GetAsync("/error");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("application/problem+json", response.Content.Headers.ContentType.MediaType);
        }
    }
}
