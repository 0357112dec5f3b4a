/*
 * Handles an online order message by broadcasting it over SignalR to every client connected to the
 * online order hub. The channel name is not used, and the result is true once the send has
 * completed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using ZaldaTix.Shared.API.SignalR;
using ZaldaTix.Shared.Logging;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.DataMessage;

namespace ZaldaTix.Local.DataMessage
{
    public class OnlineOrderRequestHandler : IDataMessageHandler<OnlineOrder>
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogService _logService;
        private readonly IHubContext<OnlineOrderHub> _onlineOrderHub;

        public OnlineOrderRequestHandler(
            IServiceProvider serviceProvider,
            IHubContext<OnlineOrderHub> onlineOrderHub,
            ILogService logService)
        {
            _serviceProvider = serviceProvider;
            _logService = logService;
            _onlineOrderHub = onlineOrderHub;
            
        }
        public virtual async Task<bool> Handler(string channelName, OnlineOrder onlineOrder)
        {
            // Clients listen for the OnlineOrderArrived event and receive the order object as its
            // payload.
            await _onlineOrderHub.Clients.All.SendAsync("OnlineOrderArrived", onlineOrder);
            return true;
        }
    }
}
