/*
 * Declares one async step that applies a decimal service charge rate to an order.
 */
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IServiceChargeMutator
    {
        Task ApplyServiceCharge(Order order, decimal currentRate);
    }
}
