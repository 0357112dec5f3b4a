/*
 * Registers the local data-message services in dependency injection with one extension call. It
 * adds the data-change and online-order handlers, the hosted workers, a Hangfire job manager
 * stored in PostgreSQL, a gRPC client for the data stream service, and subscribers bound to
 * configuration sections. Nothing runs here, because the registrations take effect only once the
 * host builds the container and starts the hosted services.
 */
using Grpc.Net.Client;
using Hangfire;
using Hangfire.PostgreSql;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.Shared.BackgroundJob;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.DataMessage.Grpc;
using System;
using System.Net.Http;
using System.Threading;

namespace ZaldaTix.Local.DataMessage
{
    public static class ServiceRegister
    {
        public static void RegisterDataMessageWorker(this IServiceCollection services, IConfiguration config)
        {

            services
                .AddSingleton<IDataMessageHandler<DataChanges>, LocalDataSyncRequestHandler>()
                .AddSingleton<DBContextEventHandler>()
                .AddHostedService<LocalDataMessageWorker>();

            services.AddSingleton<IBackgroundJobManager, HangfireBackgroundJobManager>()
              .AddSingleton<ILocalGrpcDataSyncSubscriber, LocalGrpcDataSyncSubscriber>()
              .AddSingleton<IDataSyncPublisher>(x => x.GetRequiredService<LocalGrpcDataSyncPublisher>())
              .AddSingleton<ILocalGrpcDataSyncPublisher>(x => x.GetRequiredService<LocalGrpcDataSyncPublisher>())
              .AddSingleton<LocalGrpcDataSyncPublisher>()
              .Configure<DataSyncConfig>(config.GetSection("DataSync"))
              .AddHostedService<LocalGrpcDataMessageWorker>();

            services.AddHangfire(hfConfig =>
            {
                // PrepareSchemaIfNecessary lets Hangfire create its storage schema in the database
                // named by the HangfireConnection string.
                hfConfig.UsePostgreSqlStorage(config.GetConnectionString("HangfireConnection"), new PostgreSqlStorageOptions
                {
                    PrepareSchemaIfNecessary = true
                });

            });

            services.AddHangfireServer(options =>
            {
                // This server picks up only jobs enqueued on these named queues.
                options.Queues = new[] { "alpha", "beta", "default" };
            });

            services
                .AddGrpcClient<DataMessageServiceGrpc.DataMessageServiceGrpcClient>(o =>
                {
                    // The address comes from DataStream:Url, and a missing value makes the Uri
                    // constructor throw when the client is built.
                    o.Address = new Uri(config.GetSection("DataStream").GetValue<string>("Url"));
                })
                .ConfigureChannel(o =>
                {
                    // Pooled connections never expire from idleness, and keepalive pings every 60
                    // seconds with a 30-second timeout keep the long-lived HTTP/2 connection
                    // checked, while extra HTTP/2 connections are allowed when one fills up.
                    o.HttpHandler = new SocketsHttpHandler
                    {
                        PooledConnectionIdleTimeout = Timeout.InfiniteTimeSpan,
                        KeepAlivePingDelay = TimeSpan.FromSeconds(60),
                        KeepAlivePingTimeout = TimeSpan.FromSeconds(30),
                        EnableMultipleHttp2Connections = true
                    };
                });

            //Subscriber
            services
                .AddSingleton<IDataMessageSubscriber<OnlineOrder>, OnlineOrderMessageSubscriber>()
                .AddSingleton<IDataMessageHandler<OnlineOrder>, OnlineOrderRequestHandler>()
                .Configure<OnlineOrderConfiguration>(config.GetSection("MessageQueue"));


            // Both the online-order options and the export-ready options bind to the same
            // MessageQueue section.
            services
                .AddSingleton< ILocalGrpcDbExportReadySubscriber, LocalGrpcDbExportReadySubscriber>()
                .Configure<DbExportReadyConfiguration>(config.GetSection("MessageQueue"));
        }




    }

}
