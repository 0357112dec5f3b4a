/*
 * Exposes kitchen monitor registration to authorized SignalR clients, passing the caller's
 * connection id to the shared provider. A client acquires a monitor to start receiving
 * ReceiveOrder calls for it, and releases it either explicitly or by disconnecting.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.API.Providers;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.SignalR
{
    [Authorize]
    public class KitchenMonitorHub : Hub<IKitchenMonitorClient>
    {
        private IKitchenMonitorProvider provider;
        public KitchenMonitorHub(IKitchenMonitorProvider kitchenMonitorProvider)
        {
            this.provider = kitchenMonitorProvider;            
        }

        public async Task AqquireMonitor(Guid monitorId) {
            bool sucess = await provider.TryAqquireMonitor(monitorId, Context.ConnectionId);
            if (!sucess) {
                // An unknown id, or one that is not a VD client, fails here, and the invocation
                // fails on the calling client.
                throw new HttpResponseException(ErrorType.Validation, $"Request Monitor Id {monitorId} is not available.");
            }
        }

        public Task ReleaseMonitor() {
            provider.ReleaseMonitor(Context.ConnectionId);
            return Task.CompletedTask;
        }

        public override async Task OnDisconnectedAsync(Exception exception)
        {
            await base.OnDisconnectedAsync(exception);
            // Releasing after a disconnect stops orders being dealt to a dead connection; an
            // unregistered connection is ignored.
            provider.ReleaseMonitor(Context.ConnectionId);
        }
    }
}
