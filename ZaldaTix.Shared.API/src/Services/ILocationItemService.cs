/*
 * Declares batch updates of location item availability, one for POS and one for online; each takes
 * a list and returns an int.
 */
using ZaldaTix.Shared.Contract.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface ILocationItemService
    {
        Task<int> UpdateAvailableInPOS(List<UpdateIsActiveContract> updateData);
        Task<int> UpdateAvailableInOnline(List<UpdateIsActiveContract> updateData);
    }
}
