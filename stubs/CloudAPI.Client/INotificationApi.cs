// Stands in for the cloud API client's INotificationApi (a generated HTTP client of the cloud server, not served here): the notification endpoint 007 calls.
using System.Threading.Tasks;
using ZaldaTix.CloudAPI.Client.Model;

namespace ZaldaTix.CloudAPI.Client.Api
{
    public interface INotificationApi
    {
        Task ApiNotificationSendCustomerNotificationPostAsync(NotificationModel notificationModel);
    }
}
