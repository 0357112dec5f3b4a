// Stands in for the cloud API client's LogApi (a generated HTTP client of the cloud server, not served here): POST api/Log/WriteLog.
using System.Threading.Tasks;
using ZaldaTix.CloudAPI.Client.Client;
using ZaldaTix.CloudAPI.Client.Model;

namespace ZaldaTix.CloudAPI.Client.Api
{
    public class LogApi : ILogApi
    {
        private readonly Configuration _configuration;

        public LogApi(Configuration configuration)
        {
            _configuration = configuration;
        }

        public Task ApiLogWriteLogPostAsync(ApplicationLogContract applicationLogContract)
        {
            return ApiClient.PostJsonAsync(_configuration, "/api/Log/WriteLog", applicationLogContract);
        }
    }
}
