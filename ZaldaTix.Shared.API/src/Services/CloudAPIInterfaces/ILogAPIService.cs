/*
 * Declares a factory that exposes one log service and one notification service, and the log
 * contract that sends an ApplicationLogContract asynchronously.
 */
using ZaldaTix.CloudAPI.Client.Model;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services.CloudAPIInterfaces
{
    public interface ICloudAPIServiceFactory
    {
        ILogAPIService LogAPIService { get; }
        INotificationAPIService NotificationAPIService { get; }
    }

    public interface ILogAPIService
    {
        Task WriteLogAsync(ApplicationLogContract applicationLog);
    }

}
