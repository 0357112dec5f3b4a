// Stands in for the cloud server that the local server (004) talks to, which cannot be had here: an ASP.NET Core app
// on localhost serving the setup-code and claim-location routes, the database export download and the gRPC
// DataMessageServiceGrpc service, over a PostgreSQL database of its own handled by the project's own code.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.CloudStandIn
{
    public static class CloudStandInProgram
    {
        public static void Main(string[] args)
        {
            var app = Build(args);
            CloudSeed.PrepareAsync(app.Services).GetAwaiter().GetResult();
            app.Run();
        }

        /// <summary>
        /// Settings: CloudStandIn:Port (5080, the HTTP routes), CloudStandIn:GrpcPort (5081, gRPC) and CloudStandIn:Database
        /// (a PostgreSQL connection string).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            // The project's code writes local DateTime and DateTimeOffset.Now values into timestamptz columns.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var port = builder.Configuration.GetValue("CloudStandIn:Port", 5080);
            var grpcPort = builder.Configuration.GetValue("CloudStandIn:GrpcPort", 5081);
            // Plain http: gRPC comes as HTTP/2 with prior knowledge, which Kestrel takes only on an Http2 endpoint; the
            // setup routes and the download come as HTTP/1.1.
            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                kestrel.ListenLocalhost(port, listen => listen.Protocols = HttpProtocols.Http1);
                kestrel.ListenLocalhost(grpcPort, listen => listen.Protocols = HttpProtocols.Http2);
            });

            var services = builder.Services;
            var database = builder.Configuration["CloudStandIn:Database"] ?? "Host=localhost;Username=postgres;Password=postgres;Database=zaldatix_cloud";
            services.AddDbContext<PostgreSqlDbContext>(options => options.UseNpgsql(database));
            services.AddScoped<DefaultDbContext>(provider => provider.GetRequiredService<PostgreSqlDbContext>());
            services.AddSingleton<DbContextEventListener>();
            services.AddScoped<IDefaultDbContextInitializer, DefaultDbContextInitializer>();
            services.AddScoped<ApiContext>();
            services.AddMemoryCache();
            services.AddHttpContextAccessor();
            services.AddIdentityCore<ApplicationUser>()
                .AddRoles<ApplicationRole>()
                .AddEntityFrameworkStores<DefaultDbContext>()
                .AddUserManager<CustomUserManager>();
            services.RegisterSharedServices(builder.Configuration);
            services.AddGrpc();
            services.AddSingleton<CloudStore>();

            var app = builder.Build();
            app.MapGrpcService<DataMessageGrpcService>();
            CloudRoutes.Map(app);
            return app;
        }
    }
}
