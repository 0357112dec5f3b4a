using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ZaldaTix.Local.Common;
using ZaldaTix.Shared.DataMessage;

namespace ZaldaTix.Local.DataMessage
{
    /// <summary>
    /// Starts data sync (publisher and subscriber) and the export-ready wait once each is enabled
    /// and a location is set. Option changes retry the start.
    /// </summary>
    public class LocalGrpcDataMessageWorker : BackgroundService
    {
        private readonly ILogger<LocalGrpcDataMessageWorker> _logger;
        private DataSyncConfig _dataSyncConfig;
        private TenantIdentifierSetting _tenantIdentifierSetting;
        private DbExportReadyConfiguration _dbExportReadyConfiguration;
        private readonly ILocalGrpcDataSyncPublisher _localGrpcDataSyncPublisher;
        private readonly ILocalGrpcDataSyncSubscriber _localGrpcDataSyncSubscriber;
        private readonly ILocalGrpcDbExportReadySubscriber _localGrpcDbExportReadySubscriber;
        /// <summary>
        /// These flags are static, so they are shared by every instance in the process. Only a new
        /// run of a worker that started a part resets its flag, so each part starts at most once per
        /// run, even after a tenant change.
        /// </summary>
        private static bool _startedDbExportReady = false; // When there are multiple shop, there will be only 1 CloudLocation on cloud, need to prevent the worker run multiple times
        private static bool _startedDataSync = false; // When there are multiple shop, there will be only 1 CloudLocation on cloud, need to prevent the worker run multiple times
        /// <summary>
        /// One source for each start method, so stopping cancels both data sync and the export
        /// wait.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationTokenSource _dbExportReadyCancellationTokenSource;

        public LocalGrpcDataMessageWorker(ILogger<LocalGrpcDataMessageWorker> logger,
            IOptionsMonitor<DataSyncConfig> dataSyncConfig, IOptionsMonitor<TenantIdentifierSetting> tenantIdentifierSetting,
            IOptionsMonitor<DbExportReadyConfiguration> dbExportReadyConfiguration,
            ILocalGrpcDataSyncPublisher localGrpcDataSyncPublisher, ILocalGrpcDataSyncSubscriber localGrpcDataSyncSubscriber,
            ILocalGrpcDbExportReadySubscriber localGrpcDbExportReadySubscriber)
        {
            _logger = logger;
            _dataSyncConfig = dataSyncConfig.CurrentValue;
            _tenantIdentifierSetting = tenantIdentifierSetting.CurrentValue;
            _dbExportReadyConfiguration = dbExportReadyConfiguration.CurrentValue;
            _localGrpcDataSyncPublisher = localGrpcDataSyncPublisher;
            _localGrpcDataSyncSubscriber = localGrpcDataSyncSubscriber;
            _localGrpcDbExportReadySubscriber = localGrpcDbExportReadySubscriber;
            // Compares by reference. Any new instance is stored and a start is attempted, which
            // does nothing if sync already started.
            dataSyncConfig.OnChange(async setting =>
            {
                if(_dataSyncConfig == setting)
                    return;
                _dataSyncConfig = setting;
                _logger.LogDebug("Data Sync Configuration is updated, try to start data sync workers");
                await StartDataSyncAsync();
            });
            dbExportReadyConfiguration.OnChange(async setting =>
            {
                // Only reacts when Enable flips; a start is tried once a location is known. Other
                // changes to the configuration are not stored.
                if(_dbExportReadyConfiguration.Enable == setting.Enable)
                    return;
                _dbExportReadyConfiguration = setting;
                if(!_tenantIdentifierSetting.LocationTenantID.HasValue)
                    return;
                _logger.LogDebug("DB Export Ready Configuration is updated, try to start db export ready subscribe worker");
                await StartDBExportReadyAsync();
            });
            tenantIdentifierSetting.OnChange(async setting =>
            {
                if (_tenantIdentifierSetting == setting)
                    return;
                _tenantIdentifierSetting = setting;
                _logger.LogDebug("Tenant Identifier is updated, try to start both data sync and db export ready subscribe workers");
                // Awaiting the export wait first means data sync starts only after that unary call
                // finishes, unless it was already started or is disabled.
                await StartDBExportReadyAsync();
                await StartDataSyncAsync();
            });
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Cancels sources left over from an earlier run before stop is registered; the parts
            // they ran start again below.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _startedDataSync = false;
            }
            if (_dbExportReadyCancellationTokenSource != null)
            {
                _dbExportReadyCancellationTokenSource.Cancel();
                _startedDbExportReady = false;
            }
            stoppingToken.Register(() => { _cancellationTokenSource?.Cancel(); _dbExportReadyCancellationTokenSource?.Cancel(); }); // Register cancellation for background worker stopping
            // ExecuteAsync completes only when both long-running starts have finished.
            await Task.WhenAll(new []
            {
                StartDataSyncAsync(),
                StartDBExportReadyAsync()
            });
        }

        private async Task StartDataSyncAsync()
        {
            if(!_dataSyncConfig.Enable)
                return;
            // The publisher needs the company tenant as well.
            if(!_tenantIdentifierSetting.LocationTenantID.HasValue || !_tenantIdentifierSetting.CompanyTenantID.HasValue)
                return;
            if(_startedDataSync)
                return;
            // Set before the first await, so a later call returns early instead of starting a
            // second publisher/subscriber pair.
            _startedDataSync = true;
            _cancellationTokenSource = new CancellationTokenSource();
            // The publisher and subscriber share one token, so cancelling it stops both.
            await Task.WhenAll(
                _localGrpcDataSyncPublisher.StartAsync(_cancellationTokenSource.Token),
                _localGrpcDataSyncSubscriber.StartAsync(_dataSyncConfig, _tenantIdentifierSetting, _cancellationTokenSource.Token)
            );

        }

        private async Task StartDBExportReadyAsync()
        {
            if(!_dbExportReadyConfiguration.Enable)
                return;
            if(!_tenantIdentifierSetting.LocationTenantID.HasValue)
                return;
            if (_startedDbExportReady)
                return;
            _startedDbExportReady = true;
            _dbExportReadyCancellationTokenSource = new CancellationTokenSource();
            await _localGrpcDbExportReadySubscriber.StartAsync(_dbExportReadyConfiguration, _tenantIdentifierSetting, _dbExportReadyCancellationTokenSource.Token);
        }
    }
}
