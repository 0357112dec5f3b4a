/*
 * Declares two asynchronous listings, one of UOMContract and one of UOMClassContract.
 */
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    public interface IUOMService
    {
        Task<List<UOMContract>> GetUOMs();
        Task<List<UOMClassContract>> GetUOMClasses();
    }
}
