/*
 * Waits once, over a single gRPC call carrying the location and company tenant headers, for the
 * cloud to report that a database export is ready, then passes the result to the injected handler.
 * A reply becomes a DbExportReady built from its location identifier, download URL, expiry and
 * checksum, paired with a null exception. Each RPC failure is handed to the same handler as a null
 * export with the exception. Deadline and other RPC errors are also logged as critical. Nothing
 * starts when the configuration is disabled or the import status read at construction matches the
 * up to date marker.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using Microsoft.Extensions.Options;
using ZaldaTix.Local.API;
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.DataMessage.Grpc;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Local.DataMessage
{
    public class LocalGrpcDbExportReadySubscriber : ILocalGrpcDbExportReadySubscriber
    {
        private readonly ILogService _logService;
        private readonly DataMessageServiceGrpc.DataMessageServiceGrpcClient _dataMessageServiceGrpcClient;
        private readonly IDataMessageHandler<(DbExportReady dbExportReady, Exception exception)> _dbExportReadyHandler;
        private TenantIdentifierSetting _tenantIdentifierSetting;
        private readonly DataImportStatus _dataImportStatus;

        public LocalGrpcDbExportReadySubscriber(DataMessageServiceGrpc.DataMessageServiceGrpcClient dataMessageServiceGrpcClient,
            IOptions<DataImportStatus> dataImportStatus,
            IDataMessageHandler<(DbExportReady dbExportReady, Exception exception)> dbExportReadyHandler, 
            IOptionsMonitor<TenantIdentifierSetting> tenantIdentifierSetting,
            ILogService logService)
        {
            _dataMessageServiceGrpcClient = dataMessageServiceGrpcClient;
            _dbExportReadyHandler = dbExportReadyHandler;
            _logService = logService;
            _tenantIdentifierSetting = tenantIdentifierSetting.CurrentValue;
            // The import status is read once through IOptions, so StartAsync checks the value
            // present when this instance was built.
            _dataImportStatus = dataImportStatus.Value;
            // The stored tenant is replaced on change, but StartAsync builds its headers from the
            // tenant passed in.
            tenantIdentifierSetting.OnChange(setting =>
            {
                if (_tenantIdentifierSetting == setting)
                    return;
                _tenantIdentifierSetting = setting;
            });
        }

        public async Task StartAsync(DbExportReadyConfiguration dbExportReadyConfiguration, TenantIdentifierSetting tenantIdentifierSetting, CancellationToken cancellationToken)
        {
            if (!dbExportReadyConfiguration.Enable)
                return;
            if (_dataImportStatus.Status == "UP_TO_DATE")
                return; // Local have imported the database, the the file will only be produce next night after the db cleaning process
            // Unlike the configuration and status checks, a missing location tenant throws rather
            // than returning quietly.
            if (!tenantIdentifierSetting.LocationTenantID.HasValue)
                throw new ArgumentException($"{nameof(tenantIdentifierSetting)} must be set prior calling this method");
            var metadata = new Metadata
            {
                { "location_tenant_identifier", tenantIdentifierSetting.LocationTenantID.ToString() },
                {"company_tenant_identifier", tenantIdentifierSetting.CompanyTenantID.ToString()}
            };
            try
            {
                Console.WriteLine("Export Ready Subscription: Start subscribe for location tenant identifier " + tenantIdentifierSetting.LocationTenantID.ToString());
                // This call returns only when the cloud replies or the call fails; cancelling the
                // token ends it with an RpcException whose status is Cancelled.
                var reply = await _dataMessageServiceGrpcClient.SubscribeDbExportReadyAsync(new Google.Protobuf.WellKnownTypes.Empty(), metadata, cancellationToken: cancellationToken);
                // Guid.Parse and the Uri constructor throw on a malformed reply; those exceptions
                // are not RpcException, so they leave this method without reaching the handler.
                await _dbExportReadyHandler.Handler(null, (new DbExportReady(Guid.Parse(reply.LocationTenantIdentifierId), new Uri(reply.DownloadUrl), reply.ExpireOn.ToDateTime(), reply.CheckSum), null));
            }
            catch (RpcException ex) when (ex.Status.StatusCode == StatusCode.Cancelled || ex.StatusCode == StatusCode.Unavailable)
            {
                // When the server shutdown
                Console.WriteLine("Export Ready Subscription: Connection was cancelled from the server! Attempting to reconnect...");
                // Server side cancellation or unavailability goes to the handler without a
                // critical log entry.
                await _dbExportReadyHandler.Handler(null, (null, ex));
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                Console.WriteLine("Export Ready Subscription: Connection was cancelled from the server due to the deadline exceeded! Attempting to reconnect...");
                await _dbExportReadyHandler.Handler(null, (null, ex));
                // The handler runs before logging, so it receives the failure even if writing the
                // log throws.
                await _logService.WriteAsync(LogType.Critical, "System", "LocalGrpcDbExportReadySubscriber", "StartAsync", ex);
            }
            catch (RpcException ex)
            {
                Console.WriteLine("Export Ready Subscription: Connection was cancelled from the server due to the deadline exceeded! Attempting to reconnect...");
                // Any other RPC status reaches the handler and the critical log in the same order
                // as a deadline failure.
                await _dbExportReadyHandler.Handler(null, (null, ex));
                await _logService.WriteAsync(LogType.Critical, "System", "LocalGrpcDbExportReadySubscriber", "StartAsync", ex);
            }
        }
    }
}
