using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xunit;
using ZaldaTix.CloudStandIn;
using ZaldaTix.Local.API;
using ZaldaTix.Local.API.Services;
using ZaldaTix.Local.Common;
using ZaldaTix.Local.DataMessage;
using ZaldaTix.MessagingQueue;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.DataMessage.Grpc;

namespace ZaldaTix.Tests
{
    /// <summary>The cloud-facing jobs against stubs/CloudStandIn, started in-process on a free port; nats-server on 4222.</summary>
    [Collection("Serilog")]
    public class CloudTests : IClassFixture<CloudTests.Cloud>
    {
        /// <summary>SetUpProgram with the stand-in started first and the program's DataStream:Url pointing at it.</summary>
        public class Cloud : SetUpProgram
        {
            public readonly string StandInDatabase = TestDatabase.NewConnectionString("cloud");
            /// <summary>
            /// Set to null by Dispose, which checks it first, so a second Dispose neither stops the
            /// app nor deletes the database again.
            /// </summary>
            public WebApplication StandIn;
            public string Url, GrpcUrl, Token, SetupCode;
            public Location StandInLocation;
            /// <summary>
            /// Holds the first setup call's task so later callers await the same run instead of
            /// claiming the location a second time.
            /// </summary>
            private Task<AppSetupContract> _setup;

            public CloudStore Store => StandIn.Services.GetRequiredService<CloudStore>();

            protected override void ConfigureWebHost(IWebHostBuilder builder)
            {
                // Two ports, because HTTP and gRPC are served on separate listeners.
                var (port, grpcPort) = (FreePort(), FreePort());
                Url = $"http://localhost:{port}";
                GrpcUrl = $"http://localhost:{grpcPort}";
                StandIn = CloudStandInProgram.Build(new[] { $"--CloudStandIn:Port={port}", $"--CloudStandIn:GrpcPort={grpcPort}", $"--CloudStandIn:Database={StandInDatabase}" });
                // Seeding follows the start because PrepareAsync works through the running app's
                // services; it yields the location to claim and the code that sets it up.
                StandIn.StartAsync().GetAwaiter().GetResult();
                (StandInLocation, SetupCode) = CloudSeed.PrepareAsync(StandIn.Services).GetAwaiter().GetResult();
                // The gRPC client takes its address when the program starts.
                AppSettingUpdater.Update(new DataStreamSetting { Url = GrpcUrl });
                // Called last so the new DataStream setting has already been written when the base
                // builder reads configuration.
                base.ConfigureWebHost(builder);
            }

            private static int FreePort()
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                var port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                return port;
            }

            /// <summary>Job 1, once for all tests: setup with the stand-in's code, which also starts the export wait.</summary>
            public Task<AppSetupContract> SetUpFromCloud() => _setup ??= SetUpFromCloudAsync();

            /// <summary>
            /// Drives the program's own ISetupService through the same steps a new installation
            /// takes, each scope closed before the next so later steps see reloaded configuration.
            /// </summary>
            private async Task<AppSetupContract> SetUpFromCloudAsync()
            {
                // The token is kept on the fixture because the hub test connects with it too.
                Token = await TokenAsync();
                // Validated once, so its key stays cached when the database is replaced below.
                CreateScope(Token).Dispose();
                // Setup with a cloud code is a new installation: it starts on a new database.
                using (var scope = Services.CreateScope())
                {
                    // Deleting first means preparation and the claim run on an empty database, as
                    // on a fresh install.
                    scope.ServiceProvider.GetRequiredService<DefaultDbContext>().Database.EnsureDeleted();
                    var setup = scope.ServiceProvider.GetRequiredService<ISetupService>();
                    await setup.PrepareInitialDatabase();
                    await setup.SetCloudURL(Url);
                    await setup.SetDataStreamURL(GrpcUrl);
                }
                // SetCloudURL changes configuration that the host reloads a little later, so the
                // claim waits until the new URL is visible.
                await Until(() => Services.GetRequiredService<IConfiguration>()["CloudApi:URL"] == Url);
                using (var scope = Services.CreateScope())
                {
                    var setup = scope.ServiceProvider.GetRequiredService<ISetupService>();
                    await setup.ClaimLocation(StandInLocation.EncryptionKey);
                    // The code is entered in a later step, once the program has read the claimed location back.
                    await Until(() => Services.GetRequiredService<IConfiguration>()["TenantIdentifier:LocationID"] == StandInLocation.LocationID.ToString());
                    await setup.GetInfoFromCloud(SetupCode);
                    // Production: SeedDemo needs the admin user that only the import brings.
                    return await setup.ValidateSetupCodeLocalSide(SetupCode, ModeSetup.Production);
                }
            }

            /// <summary>Job 2 is done once the stand-in has been told the setup code is used.</summary>
            public async Task<AppSetupContract> Imported()
            {
                var setup = await SetUpFromCloud();
                await Until(() =>
                {
                    using var scope = StandIn.Services.CreateScope();
                    // A fresh scope on each poll means a new context, so each check reads the
                    // current rows.
                    return scope.ServiceProvider.GetRequiredService<DefaultDbContext>().LocationSetups.Any(s => s.LocationSetupID == setup.LocationSetupID && s.SetupComplete);
                });
                // The host reads DataSync:Enable back from appsettings.json a moment after the import writes it.
                await Until(() => Services.GetRequiredService<IConfiguration>().GetValue<bool>("DataSync:Enable"));
                // The same setup contract is returned, so callers can use its tenant and location
                // ids.
                return setup;
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (StandIn == null) return;
                StandIn.StopAsync().GetAwaiter().GetResult();
                using (var scope = StandIn.Services.CreateScope())
                    scope.ServiceProvider.GetRequiredService<DefaultDbContext>().Database.EnsureDeleted();
                StandIn = null;
            }
        }

        private readonly Cloud _cloud;

        public CloudTests(Cloud cloud) => _cloud = cloud;

        /// <summary>
        /// Resolved on each read so reloaded appsettings values are seen.
        /// </summary>
        private IConfiguration Configuration => _cloud.Services.GetRequiredService<IConfiguration>();

        /// <summary>
        /// Polls up to seconds × 5 times at 200 ms, about 60 s by default, and stops as soon as
        /// done() is true; done() is called once more for the assert, so a timeout fails the test
        /// and a condition must be safe to evaluate repeatedly.
        /// </summary>
        public static async Task Until(Func<bool> done, int seconds = 60)
        {
            for (int i = 0; i < seconds * 5 && !done(); i++)
                await Task.Delay(200);
            Assert.True(done());
        }

        /// <summary>
        /// Checks what setup writes to configuration: the queue switch, the gRPC address and both
        /// tenant ids, matched against the returned contract.
        /// </summary>
        [Fact]
        public async Task SetupWithCloudCode_ClaimsTheLocationAndEnablesTheMessageQueue()
        {
            var setup = await _cloud.SetUpFromCloud();
            Assert.True(setup.IsValid);
            Assert.Equal(_cloud.StandInLocation.LocationID, setup.LocationID);
            // MessageQueue:Enable is read back after a reload, hence the wait, and is compared as
            // the string True.
            await Until(() => Configuration["MessageQueue:Enable"] == "True");
            Assert.Equal(_cloud.GrpcUrl, Configuration["DataStream:Url"]);
            Assert.Equal(setup.LocationTenantIdentifierID.ToString(), Configuration["TenantIdentifier:LocationTenantID"]);
            Assert.Equal(setup.CompanyTenantIdentifierID.ToString(), Configuration["TenantIdentifier:CompanyTenantID"]);
        }

        [Fact]
        public async Task DatabaseImport_CopiesTheExportAndEnablesDataSync()
        {
            var setup = await _cloud.Imported();
            // Both settings are polled together because the import writes them in separate steps.
            await Until(() => Configuration["DataImportStatus:Status"] == DataImportStatus.UpToDate && Configuration["DataSync:Enable"] == "True");
            using var scope = _cloud.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            Assert.Equal(_cloud.StandInLocation.Name, (await db.Locations.SingleAsync(l => l.LocationID == setup.LocationID)).Name);
            Assert.True(await db.OperationalSettings.AnyAsync(s => s.TenantIdentifierID == setup.LocationTenantIdentifierID));
        }

        /// <summary>
        /// Feeds the export handler three failing inputs directly and checks the status each one
        /// writes, then restores UpToDate for the other tests sharing the fixture.
        /// </summary>
        [Fact]
        public async Task RefusedExport_SetsTheStatusTheCodeSets()
        {
            var setup = await _cloud.Imported();
            var handler = _cloud.Services.GetRequiredService<IDataMessageHandler<(DbExportReady, Exception)>>();
            // A download that cannot reach its server fails the import.
            Assert.False(await handler.Handler(null, (new DbExportReady(setup.LocationTenantIdentifierID, new Uri("http://127.0.0.1:1/export"), DateTime.UtcNow.AddMinutes(5), ""), null)));
            // An unreachable download ends in Fail.
            await Until(() => Configuration["DataImportStatus:Status"] == DataImportStatus.Fail);
            // An expiry one minute in the past ends in DownloadFail instead; the export path
            // carries a new random id.
            var expired = new DbExportReady(setup.LocationTenantIdentifierID, new Uri(_cloud.Url + "/api/export/" + Guid.NewGuid()), DateTime.UtcNow.AddMinutes(-1), "");
            Assert.False(await handler.Handler(null, (expired, null)));
            await Until(() => Configuration["DataImportStatus:Status"] == DataImportStatus.DownloadFail);
            // The export wait passes no notice when the call fails.
            Assert.False(await handler.Handler(null, (null, new RpcException(new Status(StatusCode.Internal, "down")))));
            // A failed call with no notice also ends in Fail.
            await Until(() => Configuration["DataImportStatus:Status"] == DataImportStatus.Fail);
            // Reset so tests that wait for UpToDate are not left with a failed status.
            AppSettingUpdater.UpdateDataStatus(new DataImportStatus { Status = DataImportStatus.UpToDate });
            await Until(() => Configuration["DataImportStatus:Status"] == DataImportStatus.UpToDate);
        }

        [Fact]
        public async Task DataSyncPublish_LocalSaveReachesTheCloudAndUnacknowledgedOnesAreResent()
        {
            var setup = await _cloud.Imported();
            using var scope = _cloud.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            var location = await db.Locations.SingleAsync(l => l.LocationID == setup.LocationID);
            // Saving through the normal SaveChangesAsync records a data change, which the
            // publisher sends to the cloud.
            location.Phone = "555-0101";
            await db.SaveChangesAsync();
            var entityName = typeof(Location).FullName;
            // Finds the local (not FromExternal) change to this location once it is marked synced;
            // AsNoTracking makes each poll read the current row.
            DataChangeSyncStatus Synced() => db.DataChangeSyncStatuses.AsNoTracking()
                .FirstOrDefault(s => s.EntityName == entityName && !s.FromExternal && s.IsSyncd && s.EntityKeys[0] == location.LocationID);
            await Until(() => Synced() != null);
            // Published is keyed by SaveChangeID, and its single change must carry the new Phone
            // value.
            Assert.Equal("555-0101", _cloud.Store.Published[Synced().SaveChangeID].Changes.Single().Values["Phone"].ToString());

            // Several groups, so acknowledgements arrive while later groups are still being written.
            var unsent = Enumerable.Range(0, 30).Select(_ => new DataChangeSyncStatus
            {
                SaveChangeID = Guid.NewGuid(), SavedAt = DateTime.UtcNow, EntityName = entityName, EntityKeys = new[] { location.LocationID },
                Action = DataChangeAction.Modified, ModifiedProperties = new[] { "Phone" }, TenantIdentifierID = setup.LocationTenantIdentifierID
            }).ToList();
            // Thirty rows made to look like local changes that were never sent.
            db.DataChangeSyncStatuses.AddRange(unsent);
            // Saved without data sync, so inserting these rows records no further changes of their
            // own.
            await db.SaveChangesAsyncWithoutDataSync();
            var ids = unsent.Select(u => u.DataChangeID).ToList();
            // Backdates the rows by an hour so the cache publisher treats them as old enough to
            // resend.
            await db.DataChangeSyncStatuses.Where(s => ids.Contains(s.DataChangeID))
                .ExecuteUpdateAsync(s => s.SetProperty(x => x.LastModifiedOn, DateTime.UtcNow.AddHours(-1)));
            // Called directly and awaited, with no polling afterwards, so by its return every row
            // must be both published and marked synced.
            await _cloud.Services.GetRequiredService<ILocalGrpcDataSyncPublisher>().PublishDataFromDataChangeCache(CancellationToken.None);
            Assert.All(unsent, u => Assert.True(_cloud.Store.Published.ContainsKey(u.SaveChangeID)));
            Assert.True(db.DataChangeSyncStatuses.AsNoTracking().Where(s => ids.Contains(s.DataChangeID)).All(s => s.IsSyncd));
        }

        [Fact]
        public async Task DataSyncSubscribe_CloudChangeRunsAsJobIntoTheLocalDatabaseAndIsAcknowledged()
        {
            var setup = await _cloud.Imported();
            using (var cloudScope = _cloud.StandIn.Services.CreateScope())
            {
                var cloudDb = cloudScope.ServiceProvider.GetRequiredService<DefaultDbContext>();
                (await cloudDb.Locations.SingleAsync(l => l.LocationID == setup.LocationID)).Mobile = "555-0202";
                await cloudDb.SaveChangesAsync();
            }
            using var scope = _cloud.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            // Waits for the background subscriber to apply the change locally.
            await Until(() => db.Locations.AsNoTracking().Single(l => l.LocationID == setup.LocationID).Mobile == "555-0202");
            var applied = db.DataChangeSyncStatuses.AsNoTracking().First(s => s.FromExternal && s.EntityKeys[0] == setup.LocationID);
            await Until(() => _cloud.Store.Acknowledged.ContainsKey(applied.SaveChangeID));
        }

        [Fact]
        public async Task DataSyncSubscribe_UnavailableCloudIsCalledAgainOnlyAfterAPause()
        {
            // Counted by an interceptor on every call the client makes.
            int calls = 0;
            // Port 1 on loopback is used as an unreachable address, so each call fails.
            var client = new DataMessageServiceGrpc.DataMessageServiceGrpcClient(GrpcChannel.ForAddress("http://127.0.0.1:1").Intercept(m => { Interlocked.Increment(ref calls); return m; }));
            var subscriber = ActivatorUtilities.CreateInstance<LocalGrpcDataSyncSubscriber>(_cloud.Services, client);
            // The token cancels after 1.5 s; a single call in that window shows the subscriber
            // pauses longer than that before calling again.
            await subscriber.StartAsync(new DataSyncConfig { Enable = true }, new TenantIdentifierSetting { LocationTenantID = Guid.NewGuid() }, new CancellationTokenSource(1500).Token);
            Assert.Equal(1, calls);
        }

        [Fact]
        public async Task OnlineOrder_PublishedOnTheLocationChannelReachesTheHubClient()
        {
            var setup = await _cloud.SetUpFromCloud();
            // The hub is reached through the test server's in-memory handler, and long polling is
            // forced so only plain HTTP requests are needed.
            var connection = new HubConnectionBuilder().WithUrl(new Uri(_cloud.Server.BaseAddress, "hubs/onlineorder"), o =>
            {
                o.HttpMessageHandlerFactory = _ => _cloud.Server.CreateHandler();
                o.Transports = HttpTransportType.LongPolling;
                // Uses the token saved during setup so the hub accepts the connection.
                o.AccessTokenProvider = () => Task.FromResult(_cloud.Token);
            }).Build();
            var arrived = new System.Collections.Concurrent.ConcurrentDictionary<string, OnlineOrder>();
            // Keyed by OrderNo, so a repeated publish of the same order counts once.
            connection.On<OnlineOrder>("OnlineOrderArrived", order => arrived[order.OrderNo] = order);
            await connection.StartAsync();
            // A new client id on each run, so the streaming server sees a fresh client.
            using var queue = new StanMessageService(Options.Create(new StanConfiguration
            {
                NatsServerURL = "nats://127.0.0.1:4222", ClusterID = "zaldatix", ClientID = "t" + Guid.NewGuid().ToString("N"),
                DurableName = "test", ReconnectInMillisecond = 1000
            }));
            // The channel name is built from the location tenant, the same way the program names
            // the channel it subscribes to.
            var channel = new OnlineOrderConfiguration().MakeLocalAPIDataMessageChannelName(setup.LocationTenantIdentifierID);
            // Nothing is kept for a subscriber that has not subscribed yet, so each order goes out until it arrives.
            foreach (var (no, price) in new[] { ("W-1", 4m), ("W-2", 6m) })
                for (int i = 0; i < 30 && !arrived.ContainsKey(no); i++)
                {
                    // Lines of quantity 1 and 2 at the given price make the total 3 × price, so 12
                    // for W-1 and 18 for W-2, equal to the line sum the last assert checks.
                    await queue.PublishAsync(channel, new OnlineOrder { OrderNo = no, TotalDueAmount = 3 * price, OrderLines = new[] { 1, 2 }.Select(q => new OrderLineContract { OrderQuantity = q, Price = price }).ToList() });
                    // Waits up to 1 s per attempt (10 × 100 ms); with 30 attempts an order has
                    // about 30 s to arrive.
                    for (int j = 0; j < 10 && !arrived.ContainsKey(no); j++)
                        await Task.Delay(100);
                }
            Assert.Equal((12m, 18m), (arrived["W-1"].TotalDueAmount, arrived["W-2"].TotalDueAmount));
            Assert.All(arrived.Values, o => Assert.Equal(o.TotalDueAmount, o.OrderLines.Sum(l => l.OrderQuantity * l.Price)));
            await connection.DisposeAsync();
        }
    }
}
