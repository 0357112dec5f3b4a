/*
 * Declares one async read returning order fulfillment types as a contract list.
 */
using ZaldaTix.Shared.Contract.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    public interface IOrderFulfillmentTypeService
    {
        Task<List<OrderFulfillmentTypeContract>> GetAll();
    }
}
