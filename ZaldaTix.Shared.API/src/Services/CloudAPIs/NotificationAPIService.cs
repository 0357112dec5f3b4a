/*
 * Sends customer notifications to the cloud notification endpoint through the generated
 * notification API client. The post call is awaited, so any exception it raises reaches the caller
 * of SendCustomerNotificationAsync.
 */
using ZaldaTix.Shared.API.Services.CloudAPIInterfaces;
using ZaldaTix.CloudAPI.Client.Api;
using System.Threading.Tasks;
using ZaldaTix.CloudAPI.Client.Model;
using ZaldaTix.Shared.Contract;

namespace ZaldaTix.Shared.API.Services.CloudAPIs
{
    public class NotificationAPIService : INotificationAPIService
    {
        private readonly INotificationApi _notiApi;
        public NotificationAPIService(INotificationApi notiApi)
        {
            _notiApi = notiApi;
        }

        public async Task SendCustomerNotificationAsync(NotificationModel notification)
        {
            await _notiApi.ApiNotificationSendCustomerNotificationPostAsync(notification);
        }
    }
}
