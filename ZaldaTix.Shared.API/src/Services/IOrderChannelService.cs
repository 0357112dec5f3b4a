/*
 * Declares one async read returning all order channels as OrderChannelContract items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IOrderChannelService
    {
        Task<List<OrderChannelContract>> All();
    }
}
