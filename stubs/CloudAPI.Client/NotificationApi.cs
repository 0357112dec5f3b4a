// Stands in for the cloud API client's NotificationApi (a generated HTTP client of the cloud server, not served here): POST api/Notification/SendCustomerNotification.
using System.Threading.Tasks;
using ZaldaTix.CloudAPI.Client.Client;
using ZaldaTix.CloudAPI.Client.Model;

namespace ZaldaTix.CloudAPI.Client.Api
{
    public class NotificationApi : INotificationApi
    {
        private readonly Configuration _configuration;

        public NotificationApi(Configuration configuration)
        {
            _configuration = configuration;
        }

        public Task ApiNotificationSendCustomerNotificationPostAsync(NotificationModel notificationModel)
        {
            return ApiClient.PostJsonAsync(_configuration, "/api/Notification/SendCustomerNotification", notificationModel);
        }
    }
}
