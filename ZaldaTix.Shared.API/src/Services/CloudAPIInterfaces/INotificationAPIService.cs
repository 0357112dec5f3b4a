/*
 * Declares one asynchronous call that sends a NotificationModel to a customer and returns no
 * value.
 */
using ZaldaTix.CloudAPI.Client.Model;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services.CloudAPIInterfaces
{
    public interface INotificationAPIService
    {
        Task SendCustomerNotificationAsync(NotificationModel notification);
    }
}
