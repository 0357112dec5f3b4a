/*
 * Declares a synchronous generator that returns an order number as a string.
 */
namespace ZaldaTix.Shared.API.Services
{
    public interface IOrderNumberGenerator
    {
        string GenerateOrderNo();
    }
}
