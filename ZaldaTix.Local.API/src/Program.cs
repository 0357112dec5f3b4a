/*
 * Configures and starts the local API host. It registers a PostgreSQL EF Core context, Identity,
 * JWT bearer authentication with a signing key chosen per tenant, controllers, CORS and SignalR,
 * then the shared and local service sets. After the build and before serving, it makes sure the
 * Hangfire database exists. It then sets up the middleware pipeline, maps controllers and two
 * hubs, and flushes Serilog once the host stops.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;
using Npgsql;
using Serilog;
using ZaldaTix.Local.API;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Controllers;
using ZaldaTix.Shared.API.Middleware;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.SignalR;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

// The code writes local DateTime and DateTimeOffset.Now values into timestamptz columns.
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;

// The connection string is read from IConfiguration when the context is resolved, not when it is
// registered.
services.AddDbContext<PostgreSqlDbContext>((provider, options) =>
    options.UseNpgsql(provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")));
// DefaultDbContext resolves to the same scoped PostgreSqlDbContext instance, so Identity stores
// and other users of DefaultDbContext share one context and change tracker per scope.
services.AddScoped<DefaultDbContext>(provider => provider.GetRequiredService<PostgreSqlDbContext>());
services.AddScoped<IDefaultDbContextInitializer, DefaultDbContextInitializer>();
services.AddScoped<ApiContext>();
services.AddScoped<OnDebugFilter>();
services.AddMemoryCache();
services.AddHttpContextAccessor();

// The seeded users' password has no digit and no lower-case letter.
services.AddIdentity<ApplicationUser, ApplicationRole>(options =>
    {
        options.Password.RequireDigit = false;
        options.Password.RequireLowercase = false;
    })
    .AddEntityFrameworkStores<DefaultDbContext>()
    .AddUserManager<CustomUserManager>()
    .AddDefaultTokenProviders();

// Tokens from AuthService: HS256 with the location's key, kid = location tenant id, jwt:issuer as issuer and audience.
services.AddAuthentication(options =>
    {
        options.DefaultScheme = JwtBearerDefaults.AuthenticationScheme;
        options.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
        options.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
    })
    .AddJwtBearer(options =>
    {
        // Claim types stay as written in the token (for example "sub") rather than being mapped to
        // long ClaimTypes URIs.
        options.MapInboundClaims = false;
        options.Events = new JwtBearerEvents
        {
            OnMessageReceived = context =>
            {
                // Browser WebSocket connections cannot set an Authorization header, so for paths
                // under /hubs the token is taken from the access_token query value instead.
                if (context.Request.Path.StartsWithSegments("/hubs"))
                    context.Token = context.Request.Query["access_token"];
                return Task.CompletedTask;
            }
        };
    });
// These parameters are set through the options system so that ITenantSecretKeyService comes from
// DI. Guid.Parse throws if the token's kid is missing or is not a GUID.
services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme)
    .Configure<IConfiguration, ITenantSecretKeyService>((options, configuration, keys) =>
        options.TokenValidationParameters = new TokenValidationParameters
        {
            ValidIssuer = configuration["jwt:issuer"],
            ValidAudience = configuration["jwt:issuer"],
            IssuerSigningKeyResolver = (token, securityToken, kid, parameters) =>
                new[] { new SymmetricSecurityKey(Encoding.UTF8.GetBytes(keys.GetTenantSecretKey(Guid.Parse(kid)))) }
        });

// AddApplicationPart loads controllers from the assembly that holds ErrorController, which serves
// the error routes used by UseExceptionHandler.
services.AddControllers(options => options.Filters.Add(new HttpResponseExceptionFilter()))
    .AddApplicationPart(typeof(ErrorController).Assembly)
    .AddNewtonsoftJson();
services.AddCors(options => options.AddPolicy("default", policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
services.AddSignalR();

// If both methods register the same service type, a single resolve returns the one from
// RegisterServices, since it is added last.
services.RegisterSharedServices(builder.Configuration);
services.RegisterServices(builder.Configuration);

var app = builder.Build();

// Hangfire keeps its jobs in a database of its own, which has to exist before the Hangfire server starts.
var hangfireDatabase = new NpgsqlConnectionStringBuilder(app.Configuration.GetConnectionString("HangfireConnection"));
// Connects to the postgres maintenance database with the same host and credentials, because the
// target database may not exist yet.
using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(hangfireDatabase.ConnectionString) { Database = "postgres" }.ConnectionString))
{
    connection.Open();
    using var exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", connection);
    exists.Parameters.AddWithValue("name", hangfireDatabase.Database);
    // ExecuteScalar returns null when no row matches, meaning the database is missing.
    if (exists.ExecuteScalar() == null)
    {
        // A database name cannot be a command parameter, so it is interpolated; the double quotes
        // keep its case exactly.
        using var create = new NpgsqlCommand($"CREATE DATABASE \"{hangfireDatabase.Database}\"", connection);
        create.ExecuteNonQuery();
    }
}

app.UseExceptionHandler(app.Environment.IsDevelopment() ? "/error-local-development" : "/error");
app.UseSpaFallback(null);
app.UseStaticFiles();
// Routing must come before CORS and authentication, and authentication before authorization, so
// endpoints see the resolved user.
app.UseRouting();
app.UseCors();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
// Both hub paths sit under /hubs, so the query-string token handling above applies to them.
app.MapHub<OnlineOrderHub>("/hubs/onlineorder");
app.MapHub<KitchenMonitorHub>("/hubs/kitchenmonitor");

app.Run();
// Run blocks until the host shuts down; log events still buffered are written after that.
Log.CloseAndFlush();

public partial class Program { }
