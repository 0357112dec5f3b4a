/*
 * Publishes local data changes to a remote gRPC data-message service and records which of them the
 * server acknowledged. PublishDataChanges sends one change set in a single call, while StartAsync
 * runs a loop that calls PublishDataFromDataChangeCache every five minutes to stream older
 * unsynced rows. Both paths add tenant headers from CreateMeta and pass each acknowledged
 * SaveChangeID to MarkSyncCompleted, which sets IsSyncd in a scoped DbContext that is then saved.
 * The configuration and tenant fields are swapped in place by option change callbacks, so each
 * call reads the values current at that moment.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.DataMessage.Grpc;
using ZaldaTix.Shared.Logging;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZaldaTix.Local.Common;
using Microsoft.Extensions.DependencyInjection;

namespace ZaldaTix.Local.DataMessage
{
    public class LocalGrpcDataSyncPublisher : ILocalGrpcDataSyncPublisher
    {
        private readonly ILogService _logService;
        private readonly DataMessageServiceGrpc.DataMessageServiceGrpcClient _dataMessageServiceGrpcClient;
        /// <summary>
        /// Not readonly because the OnChange callback in the constructor replaces it when the bound
        /// options reload.
        /// </summary>
        private DataSyncConfig _dataSyncConfiguration;
        private TenantIdentifierSetting _tenantIdentifierSetting;
        private readonly IServiceProvider _serviceProvider;

        public LocalGrpcDataSyncPublisher(IOptionsMonitor<DataSyncConfig> syncOptions, DataMessageServiceGrpc.DataMessageServiceGrpcClient dataMessageServiceGrpcClient,
            IServiceProvider serviceProvider, ILogService logService, IOptionsMonitor<TenantIdentifierSetting> tenantIdentifierSetting)
        {
            _dataSyncConfiguration = syncOptions.CurrentValue;
            _dataMessageServiceGrpcClient = dataMessageServiceGrpcClient;
            _logService = logService;
            _tenantIdentifierSetting = tenantIdentifierSetting.CurrentValue;
            _serviceProvider = serviceProvider;
            syncOptions.OnChange(setting =>
            {
                // Only the reference is compared, so any new options instance replaces the stored
                // one.
                if (_dataSyncConfiguration == setting) return;
                _dataSyncConfiguration = setting;
            });
            tenantIdentifierSetting.OnChange(setting =>
            {
                if (_tenantIdentifierSetting == setting) return;
                _tenantIdentifierSetting = setting;
            });
        }

        public async Task PublishDataChanges(DataChanges dataChanges)
        {
            // When sync is disabled, nothing is sent or written.
            if (!_dataSyncConfiguration.Enable) return;

            // A new scope per call gives each publish its own DbContext, apart from the caller's
            // context.
            using var scope = _serviceProvider.CreateScope();
            using var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();

            var metadata = CreateMeta();

            var result = await _dataMessageServiceGrpcClient.PublishDataChangesAsync(new DataSyncRequest
            {
                Data = JsonConvert.SerializeObject(dataChanges)
            }, metadata);

            // The rows are flagged only when the server reports WellReceived; otherwise the save
            // below has nothing to persist, and the rows stay unsynced for the cache loop.
            if (result.WellReceived)
            {
                MarkSyncCompleted(dbContext, dataChanges.SaveChangeID);
            }

            await dbContext.SaveChangesAsyncWithoutDataSync();//Sync Update the DB "SaveSyncCompleted" status
        }

        public async Task PublishDataFromDataChangeCache(CancellationToken cancellationToken)
        {
            if (!_dataSyncConfiguration.Enable) return;

            using var scope = _serviceProvider.CreateScope();
            using var dbContext = scope.ServiceProvider.GetRequiredService<DefaultDbContext>();

            if (dbContext.Database.CanConnect())
            {
                // Rows must have been idle for the configured age. For example, with 60 seconds at
                // 12:00:00 UTC, only rows last modified before 11:59:00 qualify.
                var updateOffset = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(_dataSyncConfiguration.SyncRecordShouldBeMarkedInSeconds));
                IEnumerable<IGrouping<Guid, DataChangeSyncStatus>> groups;
                try
                {
                    // Rows are sorted before grouping, so groups come out in the order of their
                    // oldest row and the oldest change sets are sent first.
                    groups = dbContext.DataChangeSyncStatuses
                        .Where(c => c.ChangedBy == 0 && !c.FromExternal && !c.IsSyncd &&
                                    c.LastModifiedOn < updateOffset)
                        .OrderBy(c => c.LastModifiedOn)
                        .ToList()
                        .GroupBy(c => c.SaveChangeID);
                }
                catch (PostgresException e)
                {
                    // A database error while reading is logged as a warning and ends this pass
                    // before any stream is opened.
                    await _logService.WriteAsync(LogType.Warning, "System", "Local Sync Data",
                        "Publish DataChanges from Cache", e);
                    return;
                }

                // One bidirectional stream carries every group of this pass, with tenant headers
                // attached.
                using var call = _dataMessageServiceGrpcClient.PublishDataChangesStream(CreateMeta(), cancellationToken: cancellationToken);

                try
                {
                    // Acknowledgements are read on a separate task while the batches are still
                    // being written, so server replies are collected as they arrive. The DbContext
                    // is not shared across threads, so their flags are set and saved only after
                    // this task ends.
                    var acknowledged = new List<Guid>();
                    var readTask = Task.Run(async () =>
                    {
                        while (await call.ResponseStream.MoveNext())
                        {
                            var response = call.ResponseStream.Current;
                            if (response.WellReceived)
                            {
                                // The server's reply identifies the change set by its SaveChangeId
                                // bytes, which are turned back into a Guid.
                                acknowledged.Add(new Guid(response.SaveChangeId));
                            }
                        }
                    }, cancellationToken);

                    foreach (var g in groups)
                    {
                        var changeList = g.ToList();
                        if (changeList.Count == 0) continue;
                        // Sender, save time and tenant are taken from the first row of the group.
                        var message = new DataChanges(g.Key, changeList[0].SavedAt, dbContext,
                            changeList, changeList[0].ChangedBy, changeList[0].ChangeMadeByLocationTenantIdentifierID);
                        await call.RequestStream.WriteAsync(new DataSyncRequest()
                        {
                            Data = JsonConvert.SerializeObject(message)
                        });
                        // Refreshing LastModifiedOn keeps these rows out of later passes until the
                        // age window passes again. The new times persist only if the save after
                        // the stream succeeds.
                        foreach (var changeObject in changeList)
                        {
                            changeObject.LastModifiedOn = DateTime.UtcNow;
                        }
                    }

                    // Completing the request side lets the server finish, which ends the reader
                    // loop.
                    await call.RequestStream.CompleteAsync();
                    await readTask;
                    // Acknowledgements are applied only after the reader has finished, so the list
                    // is no longer being written.
                    acknowledged.ForEach(id => MarkSyncCompleted(dbContext, id));
                    await dbContext.SaveChangesAsyncWithoutDataSync();//Sync Update the DB "SaveSyncCompleted" status
                }
                catch (RpcException e)
                {
                    // Stream failures are logged, and the save above is skipped, so no flags or
                    // timestamps from this pass are stored.
                    await _logService.WriteAsync(LogType.Error, "System", "LocalGrpcDataSyncPublisher", "PublishDataFromDataChangeCache", e);
                }
            }
        }

        /// <summary>
        /// Both tenant IDs are sent as text headers on each call. An unset ID is sent as an empty
        /// string.
        /// </summary>
        private Metadata CreateMeta()
        {
            var metadata = new Metadata();
            metadata.Add("location_tenant_identifier", _tenantIdentifierSetting.LocationTenantID.ToString());
            metadata.Add("company_tenant_identifier", _tenantIdentifierSetting.CompanyTenantID.ToString());
            return metadata;
        }

        /// <summary>
        /// Sets IsSyncd on every row of the change set in memory. The caller must save the context
        /// for the flags to be stored.
        /// </summary>
        private static void MarkSyncCompleted(DefaultDbContext dbContext, Guid saveChangeId)
        {
            var changes = dbContext.DataChangeSyncStatuses.Where(c => c.SaveChangeID == saveChangeId);
            foreach (var item in changes)
            {
                item.IsSyncd = true;
            }
        }

        //Note this method should stop by CancellationToken if the setting is changed
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            if (!_dataSyncConfiguration.Enable) return;
            // Both tenant IDs must be present because every request carries them in its headers.
            if (!_tenantIdentifierSetting.LocationTenantID.HasValue || !_tenantIdentifierSetting.CompanyTenantID.HasValue)
                throw new ArgumentException("tenantIdentifierSetting must be set prior calling this method");

            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    // The delay comes before the publish, so the first pass runs about five
                    // minutes after start. Cancelling the token during the wait throws
                    // TaskCanceledException.
                    await Task.Delay(TimeSpan.FromMinutes(5), cancellationToken);
                    await PublishDataFromDataChangeCache(cancellationToken);
                }
            }
            catch (TaskCanceledException)
            {
                // Cancellation ends the loop quietly, with only a console message.
                Console.WriteLine("LocalGrpcDataSyncPublisher.StartAsync is cancelled, normally when the setting change");
            }
        }
    }
}
