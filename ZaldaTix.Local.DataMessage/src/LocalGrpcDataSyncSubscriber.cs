/*
 * Keeps a gRPC stream open with the cloud data message service for one location tenant and hands
 * each received data change to a background job. Every connection round makes a handshake, opens
 * the stream, asks the cloud for changes saved after the newest change this location recorded from
 * elsewhere, and publishes locally cached changes. It then reads messages until the stream ends.
 * Cancelled or unavailable errors lead to a three-second pause and a new round. Other RPC errors
 * are logged and rethrown, and cancelling the token ends the loop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.BackgroundJob;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.DataMessage.Grpc;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Local.DataMessage
{
    public class LocalGrpcDataSyncSubscriber : ILocalGrpcDataSyncSubscriber
    {
        private readonly ILogService _logService;
        private readonly DataMessageServiceGrpc.DataMessageServiceGrpcClient _dataMessageServiceGrpcClient;
        private readonly ILocalGrpcDataSyncPublisher _localGrpcDataSyncPublisher;
        private readonly IServiceProvider _serviceProvider;
        private readonly IBackgroundJobManager _backgroundJobManager;
        private TenantIdentifierSetting _tenantIdentifierSetting;

        public LocalGrpcDataSyncSubscriber(DataMessageServiceGrpc.DataMessageServiceGrpcClient dataMessageServiceGrpcClient,
            IOptionsMonitor<TenantIdentifierSetting> tenantIdentifierSetting,
            ILocalGrpcDataSyncPublisher localGrpcDataSyncPublisher,
            IServiceProvider serviceProvider,
            ILogService logService,
            IBackgroundJobManager backgroundJobManager)
        {
            _dataMessageServiceGrpcClient = dataMessageServiceGrpcClient;
            _localGrpcDataSyncPublisher = localGrpcDataSyncPublisher;
            _logService = logService;
            _serviceProvider = serviceProvider;
            _backgroundJobManager = backgroundJobManager;
            _tenantIdentifierSetting = tenantIdentifierSetting.CurrentValue;
            // Only the tenant field is replaced on change, which RequestPastDataChangesFromCloud
            // reads on each call; running streams keep the metadata they were built with.
            tenantIdentifierSetting.OnChange(setting =>
            {
                if (_tenantIdentifierSetting == setting)
                    return;
                _tenantIdentifierSetting = setting;
            });
        }

        private async Task RequestPastDataChangesFromCloud(Metadata metadata)
        {
            using var scope = _serviceProvider.CreateScope();
            using var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();
            // Takes the newest SavedAt among rows that are not local changes made by this location
            // (ChangedBy 0, not from external, same location tenant). With no matching row,
            // FirstOrDefault yields the default value, so the request covers all past changes.
            var lastSaveChangeUtcTime = dbContext.DataChangeSyncStatuses.Where(c =>
                !(c.ChangedBy == 0 && !c.FromExternal &&
                  _tenantIdentifierSetting.LocationTenantID == c.ChangeMadeByLocationTenantIdentifierID))
                .OrderByDescending(c => c.SavedAt).Select(c => c.SavedAt).FirstOrDefault();

            // ToUniversalTime is needed because Timestamp.FromDateTime rejects DateTime values
            // whose Kind is not Utc.
            var reply = await _dataMessageServiceGrpcClient.RequestPastDataChangesAsync(new PastDataChangesRequest()
            {
                SavedChangeAfter = Timestamp.FromDateTime(lastSaveChangeUtcTime.ToUniversalTime())
            }, metadata);

            await _logService.WriteAsync(LogType.SystemInformation, "System", "LocalGrpcDataSyncSubscriber",
                nameof(RequestPastDataChangesFromCloud),
                $"Cloud says there is {reply.NumberOfRecords} records to be synced",
                $"Cloud says there is {reply.NumberOfRecords} records to be synced");
        }

        public async Task StartAsync(DataSyncConfig dataSyncConfig, TenantIdentifierSetting tenantIdentifierSetting, CancellationToken cancellationToken)
        {
            // Disabled configuration returns at once, while a missing location tenant is a caller
            // error and throws before any connection.
            if (!dataSyncConfig.Enable)
                return;
            if (!tenantIdentifierSetting.LocationTenantID.HasValue)
                throw new ArgumentException($"{nameof(tenantIdentifierSetting)} must be set prior calling this method");
            // Both tenant identifiers travel as gRPC headers on every call of this subscription,
            // including the past changes request.
            var metadata = new Metadata
            {
                { "location_tenant_identifier", tenantIdentifierSetting.LocationTenantID.ToString() },
                {"company_tenant_identifier", tenantIdentifierSetting.CompanyTenantID.ToString()}
            };
            try
            {
                Console.WriteLine("Data Sync Subscriber: Start subscribe for location tenant identifier " + tenantIdentifierSetting.LocationTenantID.ToString());
                // Outer loop need to set initialize a new call here since the TryWrite is set once by close by the server
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        // A failing handshake raises RpcException here, so it is handled like a
                        // stream error and either retried or rethrown.
                        await _dataMessageServiceGrpcClient.HandshakesAsync(new Empty(), metadata);
                        using var call = _dataMessageServiceGrpcClient.SubscribeDataChangesStream(metadata,
                            cancellationToken: cancellationToken);
                        // The stream is opened before the past changes are requested and the cache
                        // is published, so changes the cloud sends in reply land on a stream that
                        // is already listening.
                        await RequestPastDataChangesFromCloud(metadata);
                        await _localGrpcDataSyncPublisher.PublishDataFromDataChangeCache(cancellationToken);
                        while (await call.ResponseStream.MoveNext(cancellationToken))
                        {
                            // Each message's Data is JSON for DataChanges; the acknowledgement is
                            // written after the job is enqueued, so WellReceived confirms
                            // queueing, not that the handler finished.
                            var dataChanges = JsonConvert.DeserializeObject<DataChanges>(call.ResponseStream.Current.Data);
                            await _backgroundJobManager.EnqueueAsync<DataSyncHandlerJob, DataChanges>(dataChanges);
                            await call.RequestStream.WriteAsync(new DataSyncReply
                            {
                                SaveChangeId = dataChanges.SaveChangeID.ToString(),
                                AcknowledgedAt = Timestamp.FromDateTime(DateTime.UtcNow),
                                WellReceived = true
                            });
                        }
                    }
                    catch (RpcException ex) when (ex.Status.StatusCode == StatusCode.Cancelled ||
                                                  ex.StatusCode == StatusCode.Unavailable)
                    {
                        // When the server shutdown
                        Console.WriteLine("Data Sync Subscriber: Streaming was cancelled from the server! Attempting to reconnect...");
                    }
                    catch (RpcException ex)
                    {
                        // Log the issue
                        Console.WriteLine("Data Sync Subscriber: Streaming was encounter exception! Attempting to reconnect...");
                        // This exception is logged as critical and rethrown, which leaves the
                        // reconnect loop and ends StartAsync with the error.
                        await _logService.WriteAsync(LogType.Critical, "System", "LocalGrpcDataSyncSubscriber", "StartAsync",  ex);
                        throw;
                    }

                    // Since the process should be very fast, we add some delay here before reconnecting
                    await Task.Delay(3000, cancellationToken);
                }
            }
            catch (TaskCanceledException)
            {
                // Task.Delay throws TaskCanceledException when the token is cancelled during the
                // pause, so a cancelled subscription ends here without an error.
                Console.WriteLine($"LocalGrpcDataSyncSubscriber.StartAsync is cancelled, normally when the setting change");
            }
        }
    }
}
