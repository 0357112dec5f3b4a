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
        /// These flags are static, so they are shared by every instance in the process. Shown code
        /// never resets them, so each part starts at most once per process, even after a tenant
        /// change.
        /// </summary>
        private static bool _startedDbExportReady = false; // When there are multiple shop, there will be only 1 CloudLocation on cloud, need to prevent the worker run multiple times
        private static bool _startedDataSync = false; // When there are multiple shop, there will be only 1 CloudLocation on cloud, need to prevent the worker run multiple times
        /// <summary>
        /// Both start methods overwrite this field. Stopping cancels only the source held at that
        /// moment.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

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
                // Only reacts when Enable flips and a location is known. Other changes to the
                // configuration are not stored.
                if(_dbExportReadyConfiguration.Enable == setting.Enable || !_tenantIdentifierSetting.LocationTenantID.HasValue)
                    return;
                _dbExportReadyConfiguration = setting;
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
            // Cancels a source left over from an earlier run before stop is registered.
            if (_cancellationTokenSource != null)
                _cancellationTokenSource.Cancel();
            stoppingToken.Register(() => _cancellationTokenSource?.Cancel()); // Register cancellation for background worker stopping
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
            if(!_tenantIdentifierSetting.LocationTenantID.HasValue)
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
            _cancellationTokenSource = new CancellationTokenSource();
            await _localGrpcDbExportReadySubscriber.StartAsync(_dbExportReadyConfiguration, _tenantIdentifierSetting, _cancellationTokenSource.Token);
        }
    }
}
