/*
 * Subscribes to the message queue channel for online orders of the current location tenant,
 * passing each message to the injected handler through the shared subscriber base class. The
 * channel name is built from the online order configuration and the location tenant identifier
 * each time ChannelNames is read. When the tenant setting changes, the old subscription is dropped
 * and a new one is made on the channel for the new tenant. No action is taken when the connection
 * is restored.
 */
using System;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using ZaldaTix.Local.Common;
using ZaldaTix.MessagingQueue;
using ZaldaTix.Shared.Logging;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.API.SignalR;

namespace ZaldaTix.Local.DataMessage
{
    public class OnlineOrderMessageSubscriber : DataMessageSubscriberBase<OnlineOrder>
    {
        private TenantIdentifierSetting _tenantIdentifierSetting;
        private readonly OnlineOrderConfiguration _onlineOrderConfiguration;

        public OnlineOrderMessageSubscriber(
            IOptions<OnlineOrderConfiguration> onlineOrderConfiguration,
            IMessageService msgService,
            IDataMessageHandler<OnlineOrder> dataMesssageHandler,
            ILogService logService,
            IOptionsMonitor<TenantIdentifierSetting> tenantIdentifierSetting) : base(msgService, dataMesssageHandler, logService)
        {
            _onlineOrderConfiguration = onlineOrderConfiguration.Value;
            _tenantIdentifierSetting = tenantIdentifierSetting.CurrentValue;
            tenantIdentifierSetting.OnChange(setting =>
            {
                if (_tenantIdentifierSetting == setting) 
                    return;
                // Since the channel name has changed, we need to stop the subscription and create new subscription
                Unsubscribe();
                _tenantIdentifierSetting = setting;
                Subscribe();
            });
        }
        
        public override string[] ChannelNames
        {
            get
            {
                // Without a location tenant there is no channel to listen on, so an empty array is
                // returned.
                if (_tenantIdentifierSetting.LocationTenantID.HasValue)
                    return new [] {_onlineOrderConfiguration.MakeLocalAPIDataMessageChannelName(_tenantIdentifierSetting.LocationTenantID.Value)};
                return Array.Empty<string>();
            }
        }

        public override string ProcessName => "Local Online Order";
        protected override MessageQueueConfiguration MessageQueueConfiguration => _onlineOrderConfiguration;

        protected override void OnConnectionRestored()
        {
        }
    }
}
