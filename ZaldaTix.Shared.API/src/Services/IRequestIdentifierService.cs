/*
 * Declares one async, parameterless read that returns a TenantIdentifierContract.
 */
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IRequestIdentifierService
    {
        Task<TenantIdentifierContract> GetTenantIdentifierWithServerKey();
    }
}
