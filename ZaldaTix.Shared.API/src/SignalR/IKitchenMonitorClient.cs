using ZaldaTix.Shared.Contract.Models;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.SignalR
{
    /// <summary>
    /// Methods here are invoked on connected kitchen monitor clients by the SignalR hub.
    /// </summary>
    public interface IKitchenMonitorClient
    {
        /// <summary>
        /// Send an order to client
        /// </summary>
        Task ReceiveOrder(KitchenOrder order);
    }
}
