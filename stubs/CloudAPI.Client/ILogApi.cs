// Stands in for the cloud API client's ILogApi (a generated HTTP client of the cloud server, not served here): the log endpoint 007 calls.
using System.Threading.Tasks;
using ZaldaTix.CloudAPI.Client.Model;

namespace ZaldaTix.CloudAPI.Client.Api
{
    public interface ILogApi
    {
        Task ApiLogWriteLogPostAsync(ApplicationLogContract applicationLogContract);
    }
}
