/*
 * Forwards application log entries to the cloud log endpoint through the generated log API client.
 * The post call is awaited, so any exception it raises reaches the caller.
 */
using System.Threading.Tasks;
using ZaldaTix.CloudAPI.Client.Api;
using ZaldaTix.CloudAPI.Client.Model;
using ZaldaTix.Shared.API.Services.CloudAPIInterfaces;
using ZaldaTix.Shared.Contract;

namespace ZaldaTix.Shared.API.Services.CloudAPIs
{
    public class LogAPIService : ILogAPIService
    {
        private readonly ILogApi _logApi;
        public LogAPIService(ILogApi logApi)
        {
            _logApi = logApi;
        } 

        public async Task WriteLogAsync(ApplicationLogContract applicationLog)
        {
            await _logApi.ApiLogWriteLogPostAsync(applicationLog);
        }
    }
}
