/*
 * Builds cloud API services that all point at the base URL given at construction. One
 * configuration object is made in the constructor and handed to every generated API client.
 */
using ZaldaTix.CloudAPI.Client.Client;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.API.Services.CloudAPIInterfaces;
using ZaldaTix.CloudAPI.Client.Api;
using ZaldaTix.CloudAPI.Client.Model;
using ZaldaTix.Shared.Contract;

namespace ZaldaTix.Shared.API.Services.CloudAPIs 
{
    public class CloudAPIServiceFactory : ICloudAPIServiceFactory
    {
        private readonly Configuration _configuration;

        public CloudAPIServiceFactory(string baseUrl)
        {
            _configuration = new Configuration { BasePath = baseUrl };
        }

        /// <summary>
        /// Each read of either property builds a new API client and service, and only the
        /// configuration is shared between them.
        /// </summary>
        public ILogAPIService LogAPIService => new LogAPIService(new LogApi(_configuration));
        public INotificationAPIService NotificationAPIService => new NotificationAPIService(new NotificationApi(_configuration));
    }
}
