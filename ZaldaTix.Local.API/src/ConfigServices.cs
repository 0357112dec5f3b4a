/*
 * Wires the local API into dependency injection. It binds configuration sections to option
 * classes, registers the local services with their lifetimes, then hooks up messaging and the
 * handler for database-export-ready messages. RegisterServices is an extension on
 * IServiceCollection and must run before the service provider is built.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ZaldaTix.Local.API;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Local.Common;
using ZaldaTix.Local.DataMessage;
using ZaldaTix.MessageQueue;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.ImportExport;
using ZaldaTix.Shared.Data;
using System;

namespace ZaldaTix.Local.API
{
    public static class ConfigServices
    {
        public static void RegisterServices(this IServiceCollection services, IConfiguration configuration)
        {
            // Each Configure call binds one named section. An absent section leaves that option's
            // properties at their defaults rather than failing.
            services.Configure<JwtOptions>(configuration.GetSection("jwt"));
            services.Configure<CloudApiSetting>(configuration.GetSection("CloudApi"));
            services.Configure<DataStreamSetting>(configuration.GetSection("DataStream"));
            services.Configure<TenantIdentifierSetting>(configuration.GetSection("TenantIdentifier"));
            services.Configure<OverrideDownloadDBUrlSetting>(configuration.GetSection("OverrideDownloadDBUrl"));
            services.Configure<DataImportStatus>(configuration.GetSection("DataImportStatus"));

            services.AddSingleton<ITenantSecretKeyService, LocalTenantSecretKeyService>();
            services.AddScoped<ILocalLocationService, LocalLocationService>();
            services.AddScoped<ILocalCompanyService, LocalCompanyService>();
            services.AddScoped<ISetupService, SetupService>();
            services.AddSingleton<IDataTransferService, DataTransferService>();
            // Scoped to match the IOptionsSnapshot it depends on, which cannot be resolved from a
            // singleton.
            services.AddScoped<ICloudHttpClient, CloudHttpClient>();
            services.AddSingleton<DbContextEventListener>();

            services.RegisterMessaging(configuration.GetSection("NatsStream"));
            services.RegisterDataMessageWorker(configuration);
            // The handler is a singleton, so it depends on the singleton IDataTransferService and
            // on IOptions rather than a snapshot. It is registered under its tuple-typed handler
            // interface.
            services.AddSingleton<ZaldaTix.Shared.DataMessage.IDataMessageHandler<(DbExportReady, Exception)>, ZaldaTix.Local.DataMessage.DbExportReadyRequestHandler>();
        }
    }
}
