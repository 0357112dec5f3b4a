/*
 * Runs as a hosted background service that turns on the online order subscriber when its
 * configuration is enabled, either at start or when a later configuration change enables it.
 * ExecuteAsync only calls Subscribe and returns a completed task, so the host's start is not held
 * up while the subscriber dispatches messages. Disposal releases the injected DB context event
 * handler and the subscriber after the base service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.DataMessage;

namespace ZaldaTix.Local.DataMessage
{
    /// <summary>
    /// We now use gRPC to establish the contant, this one will be deprecated
    /// </summary>
    [Obsolete("Moving to use gRPC instead of NATs. Merge DataSyncWorker with this class once moved all.")]
    public class LocalDataMessageWorker : BackgroundService
    {
        private readonly IDataMessageSubscriber<OnlineOrder> _onlineOrderSubscriber;
        private readonly OnlineOrderConfiguration _onlineOrderConfiguration;
        private readonly DBContextEventHandler _dbContextEventHandler;

        public LocalDataMessageWorker(IDataMessageSubscriber<OnlineOrder> onlineOrderSubscriber,
            IOptionsMonitor<OnlineOrderConfiguration> onlineOrderConfiguration, DBContextEventHandler dbContextEventHandler)
        {
            _onlineOrderSubscriber = onlineOrderSubscriber;
            _onlineOrderConfiguration = onlineOrderConfiguration.CurrentValue;
            _dbContextEventHandler = dbContextEventHandler;
            // The check compares against the value read at construction, which this handler never
            // replaces, so Subscribe runs on each change that arrives enabled whenever the
            // starting value was disabled.
            onlineOrderConfiguration.OnChange(e =>
            {
                // start receiving new messages once the subscription gets enabled
                if (!_onlineOrderConfiguration.Enable && e.Enable)
                    _onlineOrderSubscriber.Subscribe();
            });
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Throws OperationCanceledException when the host is already stopping, so no
            // subscription is made if shutdown began before the worker ran.
            stoppingToken.ThrowIfCancellationRequested();
            if(_onlineOrderConfiguration.Enable)
                _onlineOrderSubscriber.Subscribe();
            return Task.CompletedTask; // Fire and forget since Subscribe handle the message dispatching without blocking here
        }

        /// <summary>
        /// The base service is disposed first, then the event handler, then the subscriber.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _dbContextEventHandler.Dispose();
            _onlineOrderSubscriber.Dispose();
        }
    }
}
