/*
 * Declares a try-style order check that returns a bool and passes an error string through an out
 * parameter.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    public interface IOrderValidator
    {
        bool TryValidateOrder(Order order, OrderContract contract, out string error);
    }
}
