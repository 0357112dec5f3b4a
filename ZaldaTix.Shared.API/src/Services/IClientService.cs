/*
 * Declares client registration, which returns a string from a name and ClientType, and a
 * synchronous boolean check of a device token key.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IClientService
    {
        Task<string> RegisterNewClient(string name, ClientType type);
        bool ValidateClientToken(string deviceTokenKey);
    }
}
