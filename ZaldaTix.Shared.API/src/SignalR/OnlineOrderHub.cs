/*
 * In the LOCAL environment target, puts each authorized connection in a group named by the
 * location tenant id from the user's claims, so messages can go to one tenant; other targets join
 * no group.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;

namespace ZaldaTix.Shared.API.SignalR
{
    [Authorize]
    public class OnlineOrderHub : Hub
    {
        private readonly EnvironmentOptions _environmentOptions;

        public OnlineOrderHub(IOptions<EnvironmentOptions> environmentOptions)
        {
            _environmentOptions = environmentOptions.Value;
        }

        public override async Task OnConnectedAsync()
        {
            if (_environmentOptions.Target == EnvironmentOptions.EnvironmentTarget.LOCAL)
            {
                // Single throws if the claim is missing or appears more than once, failing the
                // connection.
                string locationTenantId = Context.User.Claims.Single(c => c.Type == "IssueViaLocationTenantIdentifierID").Value;
                await Groups.AddToGroupAsync(Context.ConnectionId, locationTenantId);
            }
            await base.OnConnectedAsync();
        }
    }
}
